/*
 * Tests that PolizaController turns the fixture company's transactions into pólizas by type and
 * month, and writes them to Excel and PDF reports. consultar picks a type by its description and
 * asks for the month holding mid-February, as VMPolizas does. lineas reduces each line to account
 * number, debit and credit so whole pólizas compare as value sequences.
 */
using ClosedXML.Excel;
using Controller;
using JalmeNo.Model;
using JalmeNo.ViewModel;
using Model.Entities;
using Model.Helpers;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace JalmeNo.Tests
{
    public class PolizasTests : Escenario
    {
        private readonly PolizaController controller = PolizaController.getInstance();

        /// <summary>
        /// The month's pólizas of one type, as VMPolizas.consultarPolizas asks for them.
        /// </summary>
        private List<RegistroPoliza> consultar(string descripcion)
        {
            // Single throws if no type, or more than one, has this description.
            var tipo = controller.getPolizas().Single(t => t.Descripcion == descripcion);
            // The bounds come from a mid-February day. Results show they include T2, T3 and T4 and
            // leave out January's T1 and March's T5.
            return controller.getBy(MyHelpers.startMonth(Febrero.AddDays(14)), MyHelpers.endMonth(Febrero.AddDays(14)), tipo.TipoPoliza).ToList();
        }

        private static (string, double, double)[] lineas(RegistroPoliza poliza)
        {
            return poliza.Lineas.Select(l => (l.AccountNumber, l.Debe, l.Haber)).ToArray();
        }

        [Fact]
        public void EachTypeGivesOnlyItsTransactionsOfTheMonthWithTheirLines()
        {
            // The Ingresos type returns only the February deposit T2. The March deposit is outside
            // the range.
            var deposito = Assert.Single(consultar("Ingresos"));
            // The TxnId also serves as ListId. The customer name and id come from the deposit
            // line's EntityRef.
            Assert.Equal(("T2", "T2", "1", "Cliente Uno", "C1", 500.0), (deposito.TxnId, deposito.ListId, deposito.Tipo, deposito.Cliente, deposito.CustomerRefId, deposito.TotalAmount.Value));
            // A deposit debits the account it goes into (1020-01-01) and credits each line's
            // account (4010), both for 500.
            Assert.Equal(new[] { ("1020-01-01", 500.0, 0.0), ("4010", 0.0, 500.0) }, lineas(deposito));

            var cheque = Assert.Single(consultar("Egresos"));
            // Referencia is the check's RefNumber, and the payee fills Cliente and CustomerRefId.
            Assert.Equal(("101", "Proveedor Uno", "V1", 200.0), (cheque.Referencia, cheque.Cliente, cheque.CustomerRefId, cheque.TotalAmount.Value));
            // A check credits the bank account it is drawn on and debits each expense line's
            // account.
            Assert.Equal(new[] { ("1020-01", 0.0, 200.0), ("6010", 200.0, 0.0) }, lineas(cheque));

            // Only T4 appears, because January's journal entry T1 is outside the range.
            var diario = Assert.Single(consultar("Diario"));
            Assert.Equal(("D-2", new System.DateTime(2026, 2, 20), 50.0), (diario.Referencia, diario.TxnDate, diario.TotalAmount.Value));
            // Debit lines come before credit lines, as in the source entry, and the total is the
            // 50 on each side.
            Assert.Equal(new[] { ("6010", 50.0, 0.0), ("1020", 0.0, 50.0) }, lineas(diario));
        }

        [Fact]
        public void ThePolizasReportListsEachPolizaWithItsLinesAndTheIndividualOneSplitsThem()
        {
            // The selector is built for Excel, and its Poliza choice gives one combined listing.
            var selector = new VMSelectorTipoReportePoliza(TipoReporte.Excel);
            selector.TipoReportePolizaSeleccionado = selector.TiposReportesPolizas.Single(t => t.TipoReporte == TipoReportePoliza.Poliza);
            var parametros = new ParametrosReportePolizas()
            {
                TipoReportePoliza = selector.TipoReportePolizaSeleccionado.TipoReporte,
                Polizas = consultar("Ingresos").Concat(consultar("Egresos")).ToList(),
                PathFileName = archivo("polizas.xlsx")
            };
            Assert.True(controller.buildReport(parametros));
            using (var libro = new XLWorkbook(parametros.PathFileName))
            {
                // A single sheet holds both pólizas, and their line memos (Venta, Renta) show that
                // lines are listed too.
                var textos = Assert.Single(libro.Worksheets).CellsUsed().Select(c => c.GetString()).ToList();
                Assert.Contains("Venta", textos);
                Assert.Contains("Renta", textos);
            }

            parametros.TipoReportePoliza = TipoReportePoliza.PolizaIndividual;
            parametros.PathFileName = archivo("individual.xlsx");
            Assert.True(controller.buildReport(parametros));
            using (var libro = new XLWorkbook(parametros.PathFileName))
            {
                // PolizaIndividual writes one sheet per póliza in list order, so the check from
                // Egresos is on sheet 2.
                Assert.Equal(2, libro.Worksheets.Count);
                Assert.Contains("Renta", libro.Worksheet(2).CellsUsed().Select(c => c.GetString()));
            }

            parametros.PathFileName = archivo("individual.pdf");
            Assert.True(controller.buildReport(parametros));
            // In PDF the individual report gives one page per póliza, so two pólizas make two
            // pages.
            Assert.Equal(2, new iTextSharp.text.pdf.PdfReader(parametros.PathFileName).NumberOfPages);
        }
    }
}
