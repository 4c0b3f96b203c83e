/*
 * Tests the balanza over the February company data that the Escenario base provides. They cover
 * the computed month, with each account's opening, debit, credit and closing amounts and parents
 * that include their sub-accounts. They check that a stored month is reused unless replacement is
 * asked for, and they build the Excel and PDF reports with and without zero rows. They also write
 * the SAT XML balanza for a normal and a complementaria sending. Every test goes through
 * BalanzaController's shared instance and the view models the screens use.
 */
using ClosedXML.Excel;
using Controller;
using JalmeNo.Model;
using JalmeNo.ViewModel;
using Model.Entities;
using Model.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace JalmeNo.Tests
{
    public class BalanzaTests : Escenario
    {
        private readonly BalanzaController controller = BalanzaController.getInstance();

        /// <summary>
        /// The month as VMBalanza.consultarBalanza asks for it.
        /// </summary>
        private static ParametrosBusqueda febrero()
        {
            // A day inside the month (Febrero plus nine days) is passed, so the range depends on
            // startMonth and endMonth widening it to the whole month. Each call builds a new
            // object with the same bounds.
            return new ParametrosBusqueda() { From = MyHelpers.startMonth(Febrero.AddDays(9)), To = MyHelpers.endMonth(Febrero.AddDays(9)), Rfc = Rfc };
        }

        /// <summary>
        /// Returns the four amounts in report order as the formatted strings the rows hold. Single
        /// fails the test if the account is missing or repeated.
        /// </summary>
        private static string[] montos(List<RegistroBalanza> balanza, string cuenta)
        {
            var b = balanza.Single(r => r.AccountNumber == cuenta);
            return new[] { b.Inicial, b.Debito, b.Credito, b.Final };
        }

        [Fact]
        public void TheMonthIsComputedByNatureWithParentsIncludingTheirSubAccounts()
        {
            Assert.False(controller.existBalanza(febrero()));

            // false: the computed month is not forced over a stored one. None exists yet here, so
            // it is computed and stored.
            var balanza = controller.loadBalanza(febrero(), false);

            // Accounts come in number order with each parent before its sub-accounts. 2010 is
            // listed although nothing moved it.
            Assert.Equal(new[] { "1020", "1020-01", "1020-01-01", "2010", "4010", "6010" }, balanza.Select(b => b.AccountNumber));
            // Debit-nature accounts end as opening plus debit minus credit: 1000 + 500 − 250 =
            // 1250. The parent's 250 credit exceeds 1020-01's 200, so the parent adds its own
            // movements to those of its sub-accounts.
            Assert.Equal(new[] { "1000.00", "500.00", "250.00", "1250.00" }, montos(balanza, "1020"));
            Assert.Equal(new[] { "1000.00", "500.00", "200.00", "1300.00" }, montos(balanza, "1020-01"));
            Assert.Equal(new[] { "0.00", "500.00", "0.00", "500.00" }, montos(balanza, "1020-01-01"));
            // 4010 is credit nature, so credits raise it: 1000 − 0 + 500 = 1500.
            Assert.Equal(new[] { "1000.00", "0.00", "500.00", "1500.00" }, montos(balanza, "4010"));
            Assert.Equal(new[] { "0.00", "250.00", "0.00", "250.00" }, montos(balanza, "6010"));
            Assert.Equal(new[] { "0.00", "0.00", "0.00", "0.00" }, montos(balanza, "2010"));
            var fondo = balanza.Single(b => b.AccountNumber == "1020-01-01");
            // Level 3 for a number with two dashes, D for debit nature, and a name made of the
            // parent names joined by colons.
            Assert.Equal(("3", "D", "Bancos:Caja chica:Fondo"), (fondo.Level, fondo.Naturaleza, fondo.Nombre));
            // The plain load above also stored the month.
            Assert.True(controller.existBalanza(febrero()));
        }

        [Fact]
        public void AStoredMonthIsKeptUnlessItIsReplaced()
        {
            controller.loadBalanza(febrero(), false);
            // Moves a March transaction into February in the company data, which a stored balanza
            // must not reflect until it is replaced.
            escribirCompania(Compania.Replace("<TxnDate>2026-03-01</TxnDate>", "<TxnDate>2026-02-28</TxnDate>"));

            // Without replace the stored 1250.00 comes back. With replace the moved transaction
            // gives 2249.00, and later plain loads return that recomputed month.
            Assert.Equal("1250.00", montos(controller.loadBalanza(febrero(), false), "1020")[3]);
            Assert.Equal("2249.00", montos(controller.loadBalanza(febrero(), true), "1020")[3]);
            Assert.Equal("2249.00", montos(controller.loadBalanza(febrero(), false), "1020")[3]);
        }

        [Fact]
        public void ReportsGiveTheChosenTypeAndLeaveOutZeroRowsWhenAsked()
        {
            // The selector is built for an Excel balanza. Its preselected type is the comprobación
            // report, as the title asserted below shows.
            var niveles = new VMSelectorNiveles(TipoReporte.Excel, SubsistemaAplicacion.Balanza);
            var parametros = new ParametrosReporteBalanza()
            {
                Balanza = controller.loadBalanza(febrero(), false),
                From = febrero().From,
                To = febrero().To,
                MostrarCuentasEnCero = false,
                IsTipoReporteBalanza = niveles.TipoReporteBalanzaSeleccionado.TipoReporte.Equals(TipoReporteBalanza.BalanzaComprobacion),
                PathFileName = archivo("balanza.xlsx")
            };
            Assert.True(controller.buildReport(parametros));
            using (var libro = new XLWorkbook(parametros.PathFileName))
            {
                var textos = libro.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToList();
                Assert.Contains("Empresa de prueba - Balanza de comprobación", textos);
                Assert.Contains("Saldo inicial", textos);
                Assert.DoesNotContain("2010", textos);
            }

            // The last type is the saldos report, which has no Saldo inicial column, according to
            // the asserts on the second workbook.
            niveles.TipoReporteBalanzaSeleccionado = niveles.TiposReporteBalanza.Last();
            parametros.IsTipoReporteBalanza = niveles.TipoReporteBalanzaSeleccionado.TipoReporte.Equals(TipoReporteBalanza.BalanzaComprobacion);
            parametros.MostrarCuentasEnCero = true;
            parametros.PathFileName = archivo("saldos.pdf");
            // The same parameters are written to PDF and then to Excel, and only the Excel file is
            // inspected.
            Assert.True(controller.buildReport(parametros));
            parametros.PathFileName = archivo("saldos.xlsx");
            Assert.True(controller.buildReport(parametros));
            using (var libro = new XLWorkbook(parametros.PathFileName))
            {
                var textos = libro.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToList();
                Assert.Contains("Empresa de prueba - Reporte de saldos", textos);
                Assert.DoesNotContain("Saldo inicial", textos);
                Assert.Contains("2010", textos);
            }
        }

        [Fact]
        public void TheSatBalanzaNeedsAMonthAndDatesOnlyAComplementaria()
        {
            var balanza = controller.loadBalanza(febrero(), false);
            var dialogo = new VMDialogXmlBalanzaSat(Febrero);
            // No month has been chosen yet, so validation fails.
            Assert.False(dialogo.isValid(out string error));

            // Months are matched by their two-digit number text.
            dialogo.PeriodoMonthSeleccionado = dialogo.PeriodosMonth.Single(m => m.NumberMes == "02");
            dialogo.PathFileName = archivo("balanza.xml");
            Assert.True(dialogo.isValid(out error));
            var parametros = dialogo.getParametros();
            parametros.Balanza = balanza;
            Assert.True(controller.printReportXml(parametros));

            XNamespace ns = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/BalanzaComprobacion";
            var xml = XElement.Load(parametros.PathFileName);
            // The default TipoEnvio is N, and a normal sending has no FechaModBal attribute.
            Assert.Equal(("1.3", Rfc, "02", "2026", "N"), ((string)xml.Attribute("Version"), (string)xml.Attribute("RFC"), (string)xml.Attribute("Mes"), (string)xml.Attribute("Anio"), (string)xml.Attribute("TipoEnvio")));
            Assert.Null(xml.Attribute("FechaModBal"));
            var bancos = xml.Elements(ns + "Ctas").First();
            // Six Ctas elements, one per balanza row, including the all-zero 2010.
            Assert.Equal(6, xml.Elements(ns + "Ctas").Count());
            Assert.Equal(("1020", "1000.00", "500.00", "250.00", "1250.00"), ((string)bancos.Attribute("NumCta"), (string)bancos.Attribute("SaldoIni"), (string)bancos.Attribute("Debe"), (string)bancos.Attribute("Haber"), (string)bancos.Attribute("SaldoFin")));

            // Choosing the complementaria shows the modification date and renames the file after
            // the RFC, year, month and BC.
            dialogo.TipoEnvioSeleccionado = dialogo.TiposEnvio.Single(t => t.Codigo == "C");
            Assert.True(dialogo.FechaModificacionIsVisible);
            Assert.EndsWith(Rfc + "202602BC.xml", dialogo.PathFileName);
            // The generated name is replaced by a test path before writing.
            dialogo.PathFileName = archivo("complementaria.xml");
            dialogo.FechaModificacion = new System.DateTime(2026, 3, 15);
            parametros = dialogo.getParametros();
            parametros.Balanza = balanza;
            Assert.True(controller.printReportXml(parametros));
            // The modification date is written as yyyy-MM-dd.
            Assert.Equal(("C", "2026-03-15"), ((string)XElement.Load(parametros.PathFileName).Attribute("TipoEnvio"), (string)XElement.Load(parametros.PathFileName).Attribute("FechaModBal")));
        }
    }
}
