/*
 * Reads stamped CFDI XML files into Cfdi objects, then saves, lists and deletes them per month
 * through a SqlCfdiRepository. Each stored CFDI is keyed by the selected company's RFC and by the
 * month key that MyHelpers.periodo derives from a date. Callers share one lazily created instance.
 * Every repository call reads Session.EmpresaSeleccionada when it runs, so switching company
 * changes what later calls see. getFromPaths reads each path on its own and drops any path that
 * cannot be read as a stamped CFDI.
 */
using Controller;
using Model.Concrete;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Model.Services
{
    /// <summary>
    /// The CFDI invoices of a month: read from their XML files and kept per company.
    /// </summary>
    public class CfdiServices
    {
        private static CfdiServices instance;
        private readonly SqlCfdiRepository repository = new SqlCfdiRepository(null);

        /// <summary>
        /// Builds the single instance on the first call, and every later caller shares it and its
        /// repository.
        /// </summary>
        public static CfdiServices getInstance()
        {
            return instance ?? (instance = new CfdiServices());
        }

        private static string Rfc
        {
            // With no company selected the key is the empty string rather than null, so the
            // repository still gets a string.
            get { return Session.EmpresaSeleccionada?.Rfc ?? ""; }
        }

        public IEnumerable<Cfdi> getSavedFrom(DateTime periodo)
        {
            // The date is turned into a month key by MyHelpers.periodo before the lookup, so the
            // day within the month does not choose the result.
            return repository.getBy(Rfc, MyHelpers.periodo(periodo));
        }

        /// <summary>
        /// The CFDIs (3.3 or 4.0) of the files; a file that is not a stamped CFDI is left out.
        /// </summary>
        public IEnumerable<Cfdi> getFromPaths(List<string> paths)
        {
            // A null list gives an empty result. ToList reads every file during this call, not
            // later when the result is enumerated.
            return (paths ?? new List<string>()).Select(leer).Where(c => c != null).ToList();
        }

        private static Cfdi leer(string path)
        {
            // Any exception while loading or converting counts as "not a CFDI": a missing file,
            // bad XML, a missing UUID (ToUpperInvariant on null), or a missing or non-numeric
            // Fecha or Total.
            try
            {
                var comprobante = XElement.Load(path);
                var ns = comprobante.Name.Namespace;
                // The stamp is matched by local name only, so its own namespace does not matter
                // and it may sit at any depth, such as under Complemento.
                var timbre = comprobante.Descendants().FirstOrDefault(e => e.Name.LocalName == "TimbreFiscalDigital");
                // Only the SAT cfd namespace prefix is checked, so both .../cfd/3 and .../cfd/4
                // pass. The Version attribute is not read.
                if (comprobante.Name.LocalName != "Comprobante" || !ns.NamespaceName.StartsWith("http://www.sat.gob.mx/cfd/") || timbre == null)
                    return null;

                return new Cfdi()
                {
                    UUID = ((string)timbre.Attribute("UUID")).ToUpperInvariant(),
                    Folio = (string)comprobante.Attribute("Folio"),
                    Fecha = (DateTime)comprobante.Attribute("Fecha"),
                    RfcEmisor = (string)comprobante.Element(ns + "Emisor")?.Attribute("Rfc"),
                    RfcReceptor = (string)comprobante.Element(ns + "Receptor")?.Attribute("Rfc"),
                    Total = (double)comprobante.Attribute("Total"),
                    Moneda = (string)comprobante.Attribute("Moneda") ?? "MXN",
                    TipoCambio = (double?)comprobante.Attribute("TipoCambio")
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool save(Cfdi cfdi, DateTime periodo)
        {
            return repository.save(Rfc, MyHelpers.periodo(periodo), cfdi);
        }

        /// <summary>
        /// Deletes the CFDI with its relations to the month's pólizas.
        /// </summary>
        public bool delete(Cfdi cfdi, DateTime periodo)
        {
            // Only the UUID identifies the CFDI to delete. Its other fields are not used.
            return repository.delete(Rfc, MyHelpers.periodo(periodo), cfdi.UUID);
        }
    }
}
