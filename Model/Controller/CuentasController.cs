/*
 * Combines the account list read from QuickBooks with the SAT codes stored for the selected
 * company's RFC. Accounts with a code are the grouped ones, and those without are offered for a
 * code. Every read goes back to QuickBooks through getCuentas, so adding or removing a code shows
 * up at once. The grouped accounts feed a report and the SAT catálogo de cuentas XML. The SAT code
 * list itself comes from an embedded file that is read once.
 */
using Model.Concrete;
using Model.Entities;
using Model.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Controller
{
    /// <summary>
    /// The company's QuickBooks accounts and the SAT codes (código agrupador) given to them.
    /// </summary>
    public class CuentasController
    {
        private static CuentasController instance;
        private readonly QuickBooksRepository quickBooks = new QuickBooksRepository();
        private readonly SqlCuentaAgrupadaRepository repository = new SqlCuentaAgrupadaRepository(null);
        /// <summary>
        /// Holds the SAT code list, loaded on the first getCuentasSAT call and kept for the life of
        /// the instance.
        /// </summary>
        private List<SATAccount> cuentasSAT;

        public static CuentasController getInstance()
        {
            return instance ?? (instance = new CuentasController());
        }

        private static string Rfc
        {
            // With no company selected the RFC is "", and codes are read and stored under that
            // value.
            get { return Session.EmpresaSeleccionada?.Rfc ?? ""; }
        }

        /// <summary>
        /// Every QuickBooks account, with its SAT code when it has one.
        /// </summary>
        private List<CuentaAgrupada> getCuentas()
        {
            // Reads the stored codes first, then queries QuickBooks for every account, the
            // inactive ones too.
            var codigos = repository.getBy(Rfc);
            var cuentas = quickBooks.getCuentas();
            foreach (var cuenta in cuentas)
            {
                cuenta.Rfc = Rfc;
                // AccountSat stays null for an account with no stored code; the callers use this
                // null to tell grouped accounts from the rest.
                cuenta.AccountSat = codigos.TryGetValue(cuenta.ListId, out var codigo) ? codigo : null;
            }
            return cuentas;
        }

        /// <summary>
        /// The accounts below listId, at every level.
        /// </summary>
        internal static List<CuentaAgrupada> descendientes(List<CuentaAgrupada> cuentas, string listId)
        {
            // Walks the Padre links: with A the parent of B and B the parent of C,
            // descendientes(A) gives B, then C. Direct children come before their own descendants.
            var hijas = cuentas.Where(c => c.Padre == listId).ToList();
            return hijas.Concat(hijas.SelectMany(h => descendientes(cuentas, h.ListId))).ToList();
        }

        public IEnumerable<CuentaAgrupada> getCuentasAgrupadasBy()
        {
            return getCuentas().Where(c => c.AccountSat != null).ToList();
        }

        public IEnumerable<CuentaAgrupada> getCuentasHijasBy(string listId)
        {
            // Returns only the descendants that have a SAT code, sorted by account number as text.
            return descendientes(getCuentas(), listId).Where(c => c.AccountSat != null).OrderBy(c => c.AccountNumber).ToList();
        }

        /// <summary>
        /// The SAT código agrupador, from the library's data file.
        /// </summary>
        public IEnumerable<SATAccount> getCuentasSAT()
        {
            if (cuentasSAT == null)
            {
                using (var stream = typeof(CuentasController).Assembly.GetManifestResourceStream("Model.Data.CodigoAgrupador.txt"))
                {
                    // Splits the file into lines on CR or LF, drops empty ones and skips the first
                    // line. Each remaining line gives its first two '|' fields as the code and the
                    // name.
                    cuentasSAT = new StreamReader(stream).ReadToEnd()
                        .Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries)
                        .Skip(1)
                        .Select(linea => linea.Split('|'))
                        .Select(campos => new SATAccount() { AccountSat = campos[0], Nombre = campos[1] })
                        .ToList();
                }
            }
            return cuentasSAT;
        }

        /// <summary>
        /// The QuickBooks accounts that have no SAT code yet.
        /// </summary>
        public IEnumerable<QBAccount> getCuentasQB()
        {
            // The reverse of getCuentasAgrupadasBy: returns only the accounts whose AccountSat is
            // null.
            return getCuentas().Where(c => c.AccountSat == null).Select(toQBAccount).ToList();
        }

        public CuentaAgrupada addCuentaAgrupada(SATAccount cuentaSAT, QBAccount cuentaQB)
        {
            // Returns null when either argument is missing or the store reports no row written; in
            // the first case nothing is saved.
            if (cuentaSAT == null || cuentaQB == null || !repository.save(Rfc, cuentaQB.ListId, cuentaSAT.AccountSat))
                return null;
            // Queries QuickBooks again so the returned account carries its new code, level and
            // nature.
            return getCuentas().FirstOrDefault(c => c.ListId == cuentaQB.ListId);
        }

        public QBAccount removeCuentaAgrupada(CuentaAgrupada cuenta)
        {
            // On success the account comes back as a QBAccount with its number and full name;
            // returns null when no stored code was removed.
            return repository.delete(Rfc, cuenta.ListId) ? toQBAccount(cuenta) : null;
        }

        private static QBAccount toQBAccount(CuentaAgrupada cuenta)
        {
            return new QBAccount() { ListId = cuenta.ListId, AccountQB = cuenta.AccountNumber, Nombre = cuenta.FullName };
        }

        public bool buildReport(ParametrosReporteCuentas parametros)
        {
            // Produces one row per account given in parametros, in the order given.
            var seccion = new SeccionReporte()
            {
                Titulo = "Cuentas agrupadas",
                Encabezados = new[] { "Número", "Nombre", "Código SAT", "Nivel", "Naturaleza", "Tipo" },
                Filas = parametros.Cuentas.Select(c => new[] { c.AccountNumber, c.FullName, c.AccountSat, c.Level, c.Naturaleza, c.Tipo }).ToList()
            };
            string titulo = string.Format("{0} - Reporte de cuentas", Session.EmpresaSeleccionada?.Nombre);
            return ReportWriter.write(parametros.PathFileName, titulo, new List<SeccionReporte>() { seccion });
        }

        /// <summary>
        /// The SAT catálogo de cuentas (Anexo 24, 1.3) of the company's grouped accounts.
        /// </summary>
        public bool printReportXml(ParametrosReporteCuentas parametros)
        {
            XNamespace ns = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/CatalogoCuentas";
            // The catálogo is built from a fresh read of all accounts, not from
            // parametros.Cuentas. Only accounts with a SAT code go in, sorted by number.
            var cuentas = getCuentas();
            // Maps ListId to account number for every account, so SubCtaDe can name a parent that
            // has no SAT code itself.
            var numeros = cuentas.ToDictionary(c => c.ListId, c => c.AccountNumber);

            // SubCtaDe is written only below level 1, and only when the parent's ListId is in the
            // map; a level 1 account is not looked up at all. Mes and Anio are taken as given in
            // parametros.
            var catalogo = new XElement(ns + "Catalogo",
                new XAttribute(XNamespace.Xmlns + "catalogocuentas", ns),
                new XAttribute("Version", "1.3"),
                new XAttribute("RFC", Rfc),
                new XAttribute("Mes", parametros.Month),
                new XAttribute("Anio", parametros.Year),
                cuentas.Where(c => c.AccountSat != null).OrderBy(c => c.AccountNumber).Select(c => new XElement(ns + "Ctas",
                    new XAttribute("CodAgrup", c.AccountSat),
                    new XAttribute("NumCta", c.AccountNumber),
                    new XAttribute("Desc", c.FullName),
                    c.Level != "1" && numeros.TryGetValue(c.Padre, out var subCuentaDe) ? new XAttribute("SubCtaDe", subCuentaDe) : null,
                    new XAttribute("Nivel", c.Level),
                    new XAttribute("Natur", c.Naturaleza))));

            return ReportWriter.writeXml(parametros.PathFileName, catalogo);
        }
    }
}
