/*
 * Tests CFDI handling over the February company data of the Escenario base. They write a 4.0
 * invoice, a 3.3 invoice in dollars, a non-CFDI XML file and a path that does not exist, then
 * read, save, list, delete and relate the invoices to pólizas through the shared CfdiServices and
 * RelacionPolizaCfdiServices. Further tests enter payment data through the Datos de pago view
 * model and build the Excel and PDF CFDI report. They also write the SAT pólizas XML and check
 * which voucher and payment elements each póliza carries, by voucher and payment type.
 */
using ClosedXML.Excel;
using Controller;
using JalmeNo.ViewModel;
using Model.Entities;
using Model.Services;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace JalmeNo.Tests
{
    public class CfdiTests : Escenario
    {
        /// <summary>
        /// Upper-case, as CfdiServices stores UUIDs. The 4.0 file writes this UUID in lower case.
        /// </summary>
        private const string Uuid40 = "AAAAAAAA-1111-4111-8111-000000000040";
        private const string Uuid33 = "BBBBBBBB-2222-4222-8222-000000000033";
        private readonly CfdiServices cfdis = CfdiServices.getInstance();
        private readonly RelacionPolizaCfdiServices relaciones = RelacionPolizaCfdiServices.getInstance();

        /// <summary>
        /// A 4.0 invoice that the company issued to Cliente Uno and a 3.3 one in dollars that
        /// Proveedor Uno issued to the company, as files.
        /// </summary>
        private List<string> escribirCfdis()
        {
            // Placeholders: 0 namespace version, 1 Version, 2 Folio, 3 day of February, 4 Total, 5
            // extra Moneda and TipoCambio attributes, 6 emitter RFC, 7 receiver RFC, 8 UUID.
            const string cfdi = @"<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/{0}"" Version=""{1}"" Folio=""{2}"" Fecha=""2026-02-0{3}T10:30:00"" Total=""{4}"" {5}>
  <cfdi:Emisor Rfc=""{6}"" /><cfdi:Receptor Rfc=""{7}"" />
  <cfdi:Complemento><tfd:TimbreFiscalDigital xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" Version=""1.1"" UUID=""{8}"" /></cfdi:Complemento>
</cfdi:Comprobante>";
            // The sale: the company emits to CUN010101AA1 in MXN, with the UUID lower-cased to
            // exercise the upper-casing on read.
            File.WriteAllText(archivo("venta.xml"), string.Format(cfdi, 4, "4.0", "15", 3, "500.00", @"Moneda=""MXN""", Rfc, "CUN010101AA1", Uuid40.ToLowerInvariant()));
            // The rent: PUN020202BB2 emits to the company in USD at 17.5.
            File.WriteAllText(archivo("renta.xml"), string.Format(cfdi, 3, "3.3", "77", 9, "200.00", @"Moneda=""USD"" TipoCambio=""17.5""", "PUN020202BB2", Rfc, Uuid33));
            // Well-formed XML but not a Comprobante. falta.xml is never written, so both of these
            // paths are dropped when read.
            File.WriteAllText(archivo("otro.xml"), "<Factura><Total>10</Total></Factura>");
            return new List<string>() { archivo("venta.xml"), archivo("renta.xml"), archivo("otro.xml"), archivo("falta.xml") };
        }

        private static RegistroPoliza poliza(string txnId)
        {
            // Picks a póliza by TxnId among those from Febrero to the day before the same day a
            // month later. Single fails the test if it is absent.
            return PolizaController.getInstance().getBy(Febrero, Febrero.AddMonths(1).AddDays(-1), null).Single(p => p.TxnId == txnId);
        }

        [Fact]
        public void Cfdi33And40AreReadAlikeAndAnythingElseIsLeftOut()
        {
            var leidos = cfdis.getFromPaths(escribirCfdis()).ToList();

            // Only the two CFDIs survive, in the order of their paths.
            Assert.Equal(2, leidos.Count);
            var venta = leidos[0];
            // The lowercase UUID comes back upper-case, Fecha keeps the written clock time, and a
            // file without TipoCambio gives null.
            Assert.Equal((Uuid40, "15", new System.DateTime(2026, 2, 3, 10, 30, 0), Rfc, "CUN010101AA1", 500.0, "MXN", (double?)null),
                (venta.UUID, venta.Folio, venta.Fecha, venta.RfcEmisor, venta.RfcReceptor, venta.Total, venta.Moneda, venta.TipoCambio));
            var renta = leidos[1];
            Assert.Equal((Uuid33, "PUN020202BB2", Rfc, 200.0, "USD", (double?)17.5), (renta.UUID, renta.RfcEmisor, renta.RfcReceptor, renta.Total, renta.Moneda, renta.TipoCambio));
            // A null list gives an empty result rather than an exception.
            Assert.Empty(cfdis.getFromPaths(null));
        }

        [Fact]
        public void SavedCfdisAreListedForTheirMonthAndDeletingOneDropsItsRelations()
        {
            foreach (var cfdi in cfdis.getFromPaths(escribirCfdis()))
                Assert.True(cfdis.save(cfdi, Febrero));
            // The month lists both CFDIs in this order, and the following month lists none.
            Assert.Equal(new[] { Uuid40, Uuid33 }, cfdis.getSavedFrom(Febrero).Select(c => c.UUID));
            Assert.Empty(cfdis.getSavedFrom(Febrero.AddMonths(1)));

            var venta = cfdis.getSavedFrom(Febrero).First();
            // The relation is saved with a date fourteen days into the month and still belongs to
            // that month.
            Assert.True(relaciones.saveRelacion(poliza("T2"), venta, Febrero.AddDays(14)));
            // Deleting the sale also removes its relation to T2, which the asserts below check.
            Assert.True(cfdis.delete(venta, Febrero));

            Assert.Equal(Uuid33, Assert.Single(cfdis.getSavedFrom(Febrero)).UUID);
            Assert.Empty(relaciones.getCfdisRelacionadosBy(poliza("T2"), Febrero));
        }

        [Fact]
        public void RelatedCfdisAreKeptPerPolizaWithTheirData()
        {
            foreach (var cfdi in cfdis.getFromPaths(escribirCfdis()))
                cfdis.save(cfdi, Febrero);
            var guardados = cfdis.getSavedFrom(Febrero).ToList();

            // Day twenty of the month and its first date give the same month key, so both
            // relations land in February.
            Assert.True(relaciones.saveRelacion(poliza("T2"), guardados[0], Febrero.AddDays(20)));
            Assert.True(relaciones.saveRelacion(poliza("T3"), guardados[1], Febrero));

            var relacionados = relaciones.getCfdisRelacionadosBy(poliza("T2"), Febrero).ToList();
            // Each relation carries the related CFDI's data, here its UUID and its Total of 500.
            Assert.Equal((Uuid40, 500.0), (Assert.Single(relacionados).Cfdi.UUID, relacionados[0].Cfdi.Total));
            Assert.Equal(Uuid33, Assert.Single(relaciones.getCfdisRelacionadosBy(poliza("T3"), Febrero)).Cfdi.UUID);
            // T4 has no relation, so it gets an empty list rather than null.
            Assert.Empty(relaciones.getCfdisRelacionadosBy(poliza("T4"), Febrero));
        }

        /// <summary>
        /// Payment data entered in the Datos de pago dialog.
        /// </summary>
        private static void datosDePago(RegistroPoliza poliza, string tipoComprobante, bool transferencia, bool cheque, string bancoOrigen, string cuentaOrigen, string bancoDestino, string cuentaDestino)
        {
            var dialogo = new VMDialogDatosPoliza(poliza);
            dialogo.HasTransferencia = transferencia;
            dialogo.HasCheque = cheque;
            // The voucher type is picked by its key from the dialog's own list, and an unknown key
            // fails the test.
            dialogo.TipoComprobante = dialogo.TiposComprobante.Single(t => t.Clave == tipoComprobante);
            dialogo.BancoOrigen = bancoOrigen;
            dialogo.CuentaOrigen = cuentaOrigen;
            dialogo.BancoDestino = bancoDestino;
            dialogo.CuentaDestino = cuentaDestino;
            // Nothing entered above is stored until SaveCommand runs.
            dialogo.SaveCommand.Execute(null);
        }

        [Fact]
        public void PaymentDataIsSavedAndShownAgain()
        {
            datosDePago(poliza("T2"), "CompNalOtr", true, false, "012", "111", "002", "222");

            var dialogo = new VMDialogDatosPoliza(poliza("T2"));
            // Setting only the transfer leaves the cheque and other-method flags false when the
            // data is loaded again.
            Assert.Equal((true, false, false, "CompNalOtr"), (dialogo.HasTransferencia, dialogo.HasCheque, dialogo.HasOtroMetodoPago, dialogo.TipoComprobante.Clave));
            Assert.Equal(("012", "111", "002", "222"), (dialogo.BancoOrigen, dialogo.CuentaOrigen, dialogo.BancoDestino, dialogo.CuentaDestino));
            // A Diario póliza pays from the company's own account, as an Egreso does, and keeps it.
            var diario = new VMDialogDatosPoliza(poliza("T4"));
            // The 002 bank and 222 account entered as T2's destination became the company's bank
            // data, which T4 offers as its origin.
            Assert.Equal(("002", "222"), (diario.BancoOrigen, diario.CuentaOrigen));
            diario.HasOtroMetodoPago = true;
            diario.SaveCommand.Execute(null);
            var empresa = EmpresaController.getInstance().getAll().Single(e => e.Rfc == Rfc);
            // Saving T4 with another payment method keeps 002 and 222 as the company's bank and
            // account.
            Assert.Equal(("002", "222"), (empresa.Banco, empresa.Cuenta));
            // T3 was given no payment data, so it has no transaction record.
            Assert.Null(DatosPolizaController.getInstance().getPolizaTransaccion(poliza("T3"), Rfc));

            // With the company deleted meanwhile its bank data is not saved, and the dialog says so.
            EmpresaController.getInstance().delete(Session.EmpresaSeleccionada);
            var noGuardado = false;
            // SaveError is the callback the view model calls when saving fails, and the flag
            // records that it ran.
            diario.SaveError = () => noGuardado = true;
            diario.SaveCommand.Execute(null);
            Assert.True(noGuardado);
        }

        [Fact]
        public void TheCfdiReportListsEachPolizaWithItsCfdis()
        {
            foreach (var cfdi in cfdis.getFromPaths(escribirCfdis()))
                cfdis.save(cfdi, Febrero);
            // Only T2 gets a related CFDI, and T3 stays without one.
            relaciones.saveRelacion(poliza("T2"), cfdis.getSavedFrom(Febrero).First(), Febrero);
            var parametros = new ParametrosReportePolizas()
            {
                TipoReportePoliza = TipoReportePoliza.Cfdi,
                Polizas = new List<RegistroPoliza>() { poliza("T2"), poliza("T3") },
                PathFileName = archivo("cfdis.xlsx")
            };

            // The Excel report lists T2's sale UUID and its receiver RFC. The 3.3 invoice is
            // related to no listed póliza and does not appear.
            Assert.True(controller().buildReport(parametros));
            using (var libro = new XLWorkbook(parametros.PathFileName))
            {
                var textos = libro.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToList();
                Assert.Contains(Uuid40, textos);
                Assert.DoesNotContain(Uuid33, textos);
                Assert.Contains("CUN010101AA1", textos);
            }
            parametros.PathFileName = archivo("cfdis.pdf");
            // The same parameters also produce a PDF, which is not inspected.
            Assert.True(controller().buildReport(parametros));
        }

        private static PolizaController controller()
        {
            return PolizaController.getInstance();
        }

        [Fact]
        public void TheSatPolizasCarryTheirCfdisAndPaymentsByType()
        {
            foreach (var cfdi in cfdis.getFromPaths(escribirCfdis()))
                cfdis.save(cfdi, Febrero);
            var guardados = cfdis.getSavedFrom(Febrero).ToList();
            relaciones.saveRelacion(poliza("T2"), guardados[0], Febrero);
            relaciones.saveRelacion(poliza("T3"), guardados[1], Febrero);
            // T2 is paid by transfer and backed by a national voucher. T3 is paid by cheque and
            // backed by a foreign one.
            datosDePago(poliza("T2"), "CompNal", true, false, "012", "111", "002", "222");
            datosDePago(poliza("T3"), "CompExt", false, true, "002", "222", "014", "333");

            // Built for a date inside February, from which the written Mes and Anio come.
            var dialogo = new VMDialogXmlPolizasSat(Febrero.AddDays(14));
            dialogo.TipoSolicitud = dialogo.TiposSolicitud.Single(t => t.Clave == "AF");
            // With AF the Tramite text is written as NumOrden. With DE, further down, it goes to
            // NumTramite instead.
            dialogo.Tramite = "ABC1234567/12";
            dialogo.PathFileName = archivo("polizas.xml");
            var parametros = dialogo.getParametros();
            // Every February póliza is passed, including T4, which has no CFDI or payment data.
            parametros.Polizas = controller().getBy(Febrero, Febrero.AddMonths(1).AddDays(-1), null).ToList();
            Assert.True(controller().printReportXml(parametros));

            XNamespace ns = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo";
            var xml = XElement.Load(parametros.PathFileName);
            Assert.Equal(("02", "2026", "AF", "ABC1234567/12"), ((string)xml.Attribute("Mes"), (string)xml.Attribute("Anio"), (string)xml.Attribute("TipoSolicitud"), (string)xml.Attribute("NumOrden")));
            var polizas = xml.Elements(ns + "Poliza").ToDictionary(p => (string)p.Attribute("NumUnIdenPol"));
            Assert.Equal(new[] { "T2", "T3", "T4" }, polizas.Keys);
            // T2 has two Transaccion elements, and the first carries the CFDI and the transfer.
            Assert.Equal(2, polizas["T2"].Elements(ns + "Transaccion").Count());

            var deposito = polizas["T2"].Element(ns + "Transaccion");
            var compNal = deposito.Element(ns + "CompNal");
            // For CompNal the RFC is the invoice's counterparty, CUN010101AA1, and the total is
            // written with two decimals.
            Assert.Equal((Uuid40, "CUN010101AA1", "500.00"), ((string)compNal.Attribute("UUID_CFDI"), (string)compNal.Attribute("RFC"), (string)compNal.Attribute("MontoTotal")));
            var transferencia = deposito.Element(ns + "Transferencia");
            // The origin 012/111 and destination 002/222 come from the entered payment data. The
            // beneficiary is the company itself, by name and RFC, and the amount is 500.00.
            Assert.Equal(("111", "012", "222", "002", "Empresa de prueba", Rfc, "500.00"),
                ((string)transferencia.Attribute("CtaOri"), (string)transferencia.Attribute("BancoOriNal"), (string)transferencia.Attribute("CtaDest"),
                 (string)transferencia.Attribute("BancoDestNal"), (string)transferencia.Attribute("Benef"), (string)transferencia.Attribute("RFC"), (string)transferencia.Attribute("Monto")));

            var cheque = polizas["T3"].Element(ns + "Transaccion");
            var compExt = cheque.Element(ns + "CompExt");
            // A foreign voucher carries the UUID as NumFactExt, the emitter RFC as TaxID, and the
            // dollar currency with the file's 17.5 rate.
            Assert.Equal((Uuid33, "PUN020202BB2", "USD", "17.5"), ((string)compExt.Attribute("NumFactExt"), (string)compExt.Attribute("TaxID"), (string)compExt.Attribute("Moneda"), (string)compExt.Attribute("TipCamb")));
            // A cheque payment writes no Transferencia element.
            Assert.Null(cheque.Element(ns + "Transferencia"));
            var datosCheque = cheque.Element(ns + "Cheque");
            // The number 101 is not entered in the dialog. The issuing bank and account are the
            // entered origin, and the beneficiary is the supplier with its RFC.
            Assert.Equal(("101", "002", "222", "Proveedor Uno", "PUN020202BB2"),
                ((string)datosCheque.Attribute("Num"), (string)datosCheque.Attribute("BanEmisNal"), (string)datosCheque.Attribute("CtaOri"), (string)datosCheque.Attribute("Benef"), (string)datosCheque.Attribute("RFC")));
            // T4, with no CFDI or payment data, has only bare Transaccion elements under it.
            Assert.DoesNotContain(polizas["T4"].Descendants(), e => e.Name != ns + "Transaccion");

            dialogo.TipoSolicitud = dialogo.TiposSolicitud.Single(t => t.Clave == "DE");
            dialogo.PathFileName = archivo("polizas-de.xml");
            parametros = dialogo.getParametros();
            // An empty póliza list still gives a file with the header attributes.
            parametros.Polizas = new List<RegistroPoliza>();
            Assert.True(controller().printReportXml(parametros));
            // With DE the tramite is written as NumTramite and NumOrden is absent.
            Assert.Equal(("DE", "ABC1234567/12", null), ((string)XElement.Load(parametros.PathFileName).Attribute("TipoSolicitud"),
                (string)XElement.Load(parametros.PathFileName).Attribute("NumTramite"), (string)XElement.Load(parametros.PathFileName).Attribute("NumOrden")));
        }
    }
}
