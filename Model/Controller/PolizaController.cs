/*
 * Turns the open company's QuickBooks transactions into pólizas and writes them out, either as a
 * readable report or as the SAT pólizas del periodo XML. getBy reads the pólizas for a date range
 * and type. The caller puts the chosen pólizas in ParametrosReportePolizas, and buildReport or
 * printReportXml turns them into SeccionReporte blocks or an XElement tree that ReportWriter
 * saves. The XML path also reads, for each póliza, the related CFDIs and the payment data stored
 * through DatosPolizaController, and it takes the company from Session. With no company selected,
 * the RFC and company bank fields are written empty.
 */
using Model.Concrete;
using Model.Entities;
using Model.Helpers;
using Model.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Controller
{
    /// <summary>
    /// The company's QuickBooks transactions as pólizas, their reports and the SAT pólizas XML.
    /// </summary>
    public class PolizaController
    {
        private static PolizaController instance;
        /// <summary>
        /// Every element of the XML is put in this namespace, and the root maps the namespace to
        /// the PLZ prefix.
        /// </summary>
        private static readonly XNamespace ns = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo";
        private readonly QuickBooksRepository quickBooks = new QuickBooksRepository();

        public static PolizaController getInstance()
        {
            return instance ?? (instance = new PolizaController());
        }

        /// <summary>
        /// TipoPoliza values match the Tipo codes that RegistroPoliza documents.
        /// </summary>
        public IEnumerable<ItemTipoPoliza> getPolizas()
        {
            return new[]
            {
                new ItemTipoPoliza() { TipoPoliza = "1", Descripcion = "Ingresos" },
                new ItemTipoPoliza() { TipoPoliza = "2", Descripcion = "Egresos" },
                new ItemTipoPoliza() { TipoPoliza = "3", Descripcion = "Diario" }
            };
        }

        public IEnumerable<RegistroPoliza> getBy(DateTime from, DateTime to, string tipoPoliza)
        {
            return quickBooks.getPolizas(from, to, tipoPoliza);
        }

        /// <summary>
        /// For example, TipoDocumento "Doc" and Referencia "105" give "Doc 105". With a null
        /// Referencia, Trim drops the trailing space, giving just "Doc".
        /// </summary>
        private static string concepto(RegistroPoliza poliza)
        {
            return string.Format("{0} {1}", poliza.TipoDocumento, poliza.Referencia).Trim();
        }

        /// <summary>
        /// Cfdi: each póliza with its related CFDIs; Poliza: each póliza with its lines;
        /// PolizaIndividual: the same, each póliza on its own page or sheet.
        /// </summary>
        public bool buildReport(ParametrosReportePolizas parametros)
        {
            var relaciones = RelacionPolizaCfdiServices.getInstance();
            // A section title joins concepto, date, customer, amount and currency; a null
            // TotalAmount shows as 0.00. In Cfdi mode the rows are the CFDIs related by the
            // póliza's own TxnDate. In the other two modes there is one row per line.
            var secciones = parametros.Polizas.Select(p => new SeccionReporte()
            {
                Titulo = string.Format("{0} - {1:dd/MM/yyyy} - {2} - {3} {4}", concepto(p), p.TxnDate, p.Cliente, MyHelpers.monto(p.TotalAmount ?? 0), p.CurrencyRef),
                Encabezados = parametros.TipoReportePoliza == TipoReportePoliza.Cfdi
                    ? new[] { "UUID", "Fecha", "RFC emisor", "RFC receptor", "Total", "Moneda" }
                    : new[] { "Cuenta", "Nombre", "Concepto", "Debe", "Haber" },
                Filas = parametros.TipoReportePoliza == TipoReportePoliza.Cfdi
                    ? relaciones.getCfdisRelacionadosBy(p, p.TxnDate).Select(r => r.Cfdi)
                        .Select(c => new[] { c.UUID, c.Fecha.ToString("dd/MM/yyyy"), c.RfcEmisor, c.RfcReceptor, MyHelpers.monto(c.Total), c.Moneda }).ToList()
                    : p.Lineas.Select(l => new[] { l.AccountNumber, l.AccountName, l.Memo, MyHelpers.monto(l.Debe), MyHelpers.monto(l.Haber) }).ToList()
            }).ToList();

            // With no company selected, ?. yields null, which Format writes as empty, so the title
            // then starts with " - ".
            string titulo = string.Format("{0} - {1}", Session.EmpresaSeleccionada?.Nombre,
                parametros.TipoReportePoliza == TipoReportePoliza.Cfdi ? "Pólizas y sus CFDI" : "Pólizas");
            // Only PolizaIndividual splits the sections by sheet or page. The result is
            // ReportWriter's, which is false for an unknown extension or for any exception.
            return ReportWriter.write(parametros.PathFileName, titulo, secciones, parametros.TipoReportePoliza == TipoReportePoliza.PolizaIndividual);
        }

        /// <summary>
        /// The SAT pólizas del periodo (Anexo 24, 1.3): each póliza with its lines and, in its first
        /// line, its related CFDIs and the payment data that its PolizaTransaccion marks.
        /// </summary>
        public bool printReportXml(ParametrosReportePolizas parametros)
        {
            var empresa = Session.EmpresaSeleccionada;
            // Month is the month number as text; for example, "03" with Year 2024 gives
            // 2024-03-01. Non-numeric text throws here, before anything is written. Related CFDIs
            // are searched by this date.
            var periodo = new DateTime(parametros.Year, int.Parse(parametros.Month), 1);
            // For AF and FC, Tramite is written as NumOrden; for DE and CO it is written as
            // NumTramite. It is left out entirely when empty.
            bool conOrden = parametros.TipoSolicitudEnvio == TipoSolicitudEnvioPoliza.AF || parametros.TipoSolicitudEnvio == TipoSolicitudEnvioPoliza.FC;

            // LINQ to XML skips null content. That is how the optional Tramite attribute is left
            // out, and how CFDI and payment elements appear only under a póliza's first
            // Transaccion.
            var polizas = new XElement(ns + "Polizas",
                new XAttribute(XNamespace.Xmlns + "PLZ", ns),
                new XAttribute("Version", "1.3"),
                new XAttribute("RFC", empresa?.Rfc ?? ""),
                new XAttribute("Mes", parametros.Month),
                new XAttribute("Anio", parametros.Year),
                new XAttribute("TipoSolicitud", parametros.ClaveTipoSolicitudEnvio),
                string.IsNullOrEmpty(parametros.Tramite) ? null : new XAttribute(conOrden ? "NumOrden" : "NumTramite", parametros.Tramite),
                parametros.Polizas.Select(p => new XElement(ns + "Poliza",
                    new XAttribute("NumUnIdenPol", p.TxnId),
                    new XAttribute("Fecha", p.TxnDate.ToString("yyyy-MM-dd")),
                    new XAttribute("Concepto", concepto(p)),
                    p.Lineas.Select((l, i) => new XElement(ns + "Transaccion",
                        new XAttribute("NumCta", l.AccountNumber),
                        new XAttribute("DesCta", l.AccountName),
                        new XAttribute("Concepto", string.IsNullOrEmpty(l.Memo) ? concepto(p) : l.Memo),
                        new XAttribute("Debe", MyHelpers.monto(l.Debe)),
                        new XAttribute("Haber", MyHelpers.monto(l.Haber)),
                        i == 0 ? comprobantesYPagos(p, empresa, periodo) : null)))));

            // Saves the XML with a UTF-8 declaration and returns false if writing fails.
            return ReportWriter.writeXml(parametros.PathFileName, polizas);
        }

        /// <summary>
        /// Returns null, which adds nothing, for pesos or for no currency. Otherwise it returns
        /// Moneda and TipCamb, writing a missing rate as 1 with at most five decimals; for example,
        /// 17.123456 gives "17.12346" and 20.5 gives "20.5".
        /// </summary>
        private static XAttribute[] moneda(string moneda, double? tipoCambio)
        {
            if (string.IsNullOrEmpty(moneda) || moneda == "MXN")
                return null;
            return new[] { new XAttribute("Moneda", moneda), new XAttribute("TipCamb", (tipoCambio ?? 1).ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture)) };
        }

        /// <summary>
        /// The related CFDIs as the stored comprobante type says (CompNal when none), then the
        /// Cheque, Transferencia and OtrMetodoPago that are marked. A deposit (Tipo "1") goes from
        /// the customer to the company; any other póliza from the company to the vendor.
        /// </summary>
        private List<XElement> comprobantesYPagos(RegistroPoliza poliza, Empresa empresa, DateTime periodo)
        {
            var datos = DatosPolizaController.getInstance();
            string rfc = empresa?.Rfc ?? "";
            // Either lookup may return null. Without a transaccion only the CFDIs are written;
            // without a clienteVendor its bank fields are written empty.
            var transaccion = datos.getPolizaTransaccion(poliza, rfc);
            var clienteVendor = datos.getDatosClienteVendor(poliza.CustomerRefId, rfc);
            // Unlike the report, this searches CFDIs by the first day of the selected month rather
            // than by the póliza date.
            var cfdis = RelacionPolizaCfdiServices.getInstance().getCfdisRelacionadosBy(poliza, periodo).Select(r => r.Cfdi).ToList();
            // Gives the counterparty's RFC: for a CFDI the company issued, the receptor; for any
            // other CFDI, the emisor.
            Func<Cfdi, string> otroRfc = c => c.RfcEmisor == rfc ? c.RfcReceptor : c.RfcEmisor;

            var elementos = cfdis.Select(c =>
            {
                // The value is null when there is no transaccion or no stored type, which falls to
                // the default, CompNal.
                switch (transaccion?.TipoComprobante)
                {
                    case "CompNalOtr":
                        // CompNalOtr carries the folio instead of the UUID, written empty when
                        // Folio is null.
                        return new XElement(ns + "CompNalOtr", new XAttribute("CFD_CBB_NumFol", c.Folio ?? ""),
                            new XAttribute("RFC", otroRfc(c)), new XAttribute("MontoTotal", MyHelpers.monto(c.Total)), moneda(c.Moneda, c.TipoCambio));
                    case "CompExt":
                        // For a foreign comprobante, the UUID fills NumFactExt and the
                        // counterparty's RFC fills TaxID.
                        return new XElement(ns + "CompExt", new XAttribute("NumFactExt", c.UUID), new XAttribute("TaxID", otroRfc(c)),
                            new XAttribute("MontoTotal", MyHelpers.monto(c.Total)), moneda(c.Moneda, c.TipoCambio));
                    default:
                        return new XElement(ns + "CompNal", new XAttribute("UUID_CFDI", c.UUID),
                            new XAttribute("RFC", otroRfc(c)), new XAttribute("MontoTotal", MyHelpers.monto(c.Total)), moneda(c.Moneda, c.TipoCambio));
                }
            }).ToList();

            if (transaccion == null)
                return elementos;

            // For a deposit the money goes from the customer's bank to the company's; for any
            // other Tipo it goes from the company to the vendor.
            bool ingreso = poliza.Tipo == "1";
            string bancoOrigen = ingreso ? clienteVendor?.Banco : empresa?.Banco;
            string cuentaOrigen = ingreso ? clienteVendor?.Cuenta : empresa?.Cuenta;
            string bancoDestino = ingreso ? empresa?.Banco : clienteVendor?.Banco;
            string cuentaDestino = ingreso ? empresa?.Cuenta : clienteVendor?.Cuenta;
            // The same four attributes are reused by each payment element below. For a deposit the
            // beneficiary is the company with its own RFC. Otherwise it is the póliza's customer
            // with the first CFDI's counterparty RFC, which is empty when no CFDI is related.
            var pago = new object[]
            {
                new XAttribute("Fecha", poliza.TxnDate.ToString("yyyy-MM-dd")),
                new XAttribute("Benef", (ingreso ? empresa?.Nombre : poliza.Cliente) ?? ""),
                new XAttribute("RFC", ingreso ? rfc : cfdis.Select(otroRfc).FirstOrDefault() ?? ""),
                new XAttribute("Monto", MyHelpers.monto(poliza.TotalAmount ?? 0))
            };

            // Several flags can be set at once, giving one element for each, always in the order
            // Cheque, Transferencia, OtrMetodoPago. The check number is the póliza's Referencia.
            if (transaccion.Cheque)
                elementos.Add(new XElement(ns + "Cheque", new XAttribute("Num", poliza.Referencia ?? ""),
                    new XAttribute("BanEmisNal", bancoOrigen ?? ""), new XAttribute("CtaOri", cuentaOrigen ?? ""), pago));
            if (transaccion.Transferencia)
                elementos.Add(new XElement(ns + "Transferencia", new XAttribute("CtaOri", cuentaOrigen ?? ""), new XAttribute("BancoOriNal", bancoOrigen ?? ""),
                    new XAttribute("CtaDest", cuentaDestino ?? ""), new XAttribute("BancoDestNal", bancoDestino ?? ""), pago));
            if (transaccion.OtroMetodoPago)
                elementos.Add(new XElement(ns + "OtrMetodoPago", new XAttribute("MetPagoPol", "99"), pago));
            return elementos;
        }
    }
}
