/*
 * Tests that link accounts from the company file to SAT grouping codes through the grouping
 * dialog's view model, then read the links back through CuentasController. They cover the account
 * data that is kept, the dialog's lists as codes are switched and links removed, sub-account
 * listing, the Excel and PDF reports, and the SAT catalog XML. Each test starts from the fresh
 * database and company file that Escenario builds. agrupar drives the dialog in the order the UI
 * needs: choose a SAT code, choose a QB account, then add.
 */
using ClosedXML.Excel;
using Controller;
using JalmeNo.ViewModel;
using Model.Entities;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace JalmeNo.Tests
{
    public class CuentasTests : Escenario
    {
        /// <summary>
        /// In C# this field initializer runs before the Escenario constructor, so the instance is
        /// obtained before the database path and session are set.
        /// </summary>
        private readonly CuentasController controller = CuentasController.getInstance();

        /// <summary>
        /// Groups QuickBooks accounts under SAT codes as the Agrupar dialog does.
        /// </summary>
        private VMDialogAgrupadorCuentas agrupar(params (string sat, string listId)[] enlaces)
        {
            // The dialog is only a driver here: the links are read back through the controller,
            // not from this object.
            var dialogo = new VMDialogAgrupadorCuentas();
            foreach (var (sat, listId) in enlaces)
            {
                dialogo.CuentaSATSeleccionada = dialogo.CuentasSAT.Single(c => c.AccountSat == sat);
                dialogo.CuentaQBSeleccionada = dialogo.CuentasQB.Single(c => c.ListId == listId);
                dialogo.addSelectedAccountQB();
            }
            return dialogo;
        }

        [Fact]
        public void AGroupedAccountKeepsItsQuickBooksDataWithLevelAndParent()
        {
            // Links B and its grandchild B11 but not B1, to show that parent data comes from the
            // company file and not from other links.
            agrupar(("102", "B"), ("102.01", "B11"));

            var cuentas = controller.getCuentasAgrupadasBy().ToList();

            // Only linked accounts are returned. They are sorted because the order is not part of
            // what is checked.
            Assert.Equal(new[] { "B", "B11" }, cuentas.Select(c => c.ListId).OrderBy(c => c));
            var fondo = cuentas.Single(c => c.ListId == "B11");
            // B11 keeps its AccountNumber from the file. Its level is "3" from Sublevel 2 plus
            // one. Padre is B1 even though B1 is unlinked. A Bank account gets nature "D", and the
            // RFC comes from the session's company.
            Assert.Equal(("1020-01-01", "102.01", "3", "B1", "D", Rfc), (fondo.AccountNumber, fondo.AccountSat, fondo.Level, fondo.Padre, fondo.Naturaleza, fondo.Rfc));
            // A top-level account gets level "1" (Sublevel 0 plus one) and Padre "0" when it has
            // no ParentRef. Activo follows its IsActive of true.
            Assert.Equal(("1", "0", true), (cuentas.Single(c => c.ListId == "B").Level, cuentas.Single(c => c.ListId == "B").Padre, cuentas.Single(c => c.ListId == "B").Activo));
        }

        [Fact]
        public void ALinkStaysAfterChoosingAnotherSatCodeAndAnUnlinkedAccountComesBack()
        {
            var dialogo = agrupar(("401", "I"));
            // Once linked, an account is removed from the dialog's QB list so it cannot be linked
            // twice.
            Assert.DoesNotContain(dialogo.CuentasQB, c => c.ListId == "I");

            // CuentasAgrupadas is reloaded for each selected SAT code. Nothing is linked to 601,
            // so it is empty.
            dialogo.CuentaSATSeleccionada = dialogo.CuentasSAT.Single(c => c.AccountSat == "601");
            Assert.Empty(dialogo.CuentasAgrupadas);
            dialogo.CuentaSATSeleccionada = dialogo.CuentasSAT.Single(c => c.AccountSat == "401");
            Assert.Equal("I", Assert.Single(dialogo.CuentasAgrupadas).ListId);
            // An Income account is stored with nature "A".
            Assert.Equal("A", Assert.Single(controller.getCuentasAgrupadasBy()).Naturaleza);

            dialogo.CuentaAgrupadaSeleccionada = dialogo.CuentasAgrupadas.Single();
            Assert.True(dialogo.removeSelectedAccountAgrupadas());
            // Switching away and back reloads the grouped list for 401, which now shows that the
            // removal held.
            dialogo.CuentaSATSeleccionada = dialogo.CuentasSAT.Single(c => c.AccountSat == "601");
            dialogo.CuentaSATSeleccionada = dialogo.CuentasSAT.Single(c => c.AccountSat == "401");
            Assert.Empty(dialogo.CuentasAgrupadas);
            // The unlinked account is back in the QB list, and the lowercase search text narrows
            // the list to it alone.
            dialogo.TxtSearchQB = "ingr";
            Assert.Equal("I", Assert.Single(dialogo.CuentasQB).ListId);
            // Removing the link also deletes it from storage, and a new dialog lists the account
            // again.
            Assert.Empty(controller.getCuentasAgrupadasBy());
            Assert.Contains(new VMDialogAgrupadorCuentas().CuentasQB, c => c.ListId == "I");
        }

        [Fact]
        public void SubAccountsOfAGroupedAccountAreListedAtEveryLevelAndByLevel()
        {
            agrupar(("102", "B"), ("102.01", "B1"), ("102.02", "B11"), ("401", "I"));
            var bancos = controller.getCuentasAgrupadasBy().Single(c => c.ListId == "B");

            var subcuentas = new VMListSubCuentas(bancos);
            Assert.Equal(new[] { "B1", "B11" }, subcuentas.SubCuentas.Select(c => c.ListId));

            // Setting Level3 narrows the list to level-3 accounts, so only B11 is left.
            subcuentas.Level3 = true;
            Assert.Equal("B11", Assert.Single(subcuentas.SubCuentas).ListId);
        }

        [Fact]
        public void TheAccountsReportIsWrittenAsExcelAndPdf()
        {
            agrupar(("102", "B"), ("401", "I"));
            var parametros = new ParametrosReporteCuentas() { Cuentas = controller.getCuentasAgrupadasBy().ToList(), PathFileName = archivo("cuentas.xlsx") };

            // The same parameters give Excel for a .xlsx path and PDF for a .pdf path, so the
            // format follows the file's extension.
            Assert.True(controller.buildReport(parametros));
            using (var libro = new XLWorkbook(parametros.PathFileName))
            {
                // Checks the first sheet for the account's FullName and for its SAT code.
                var textos = libro.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToList();
                Assert.Contains("Bancos", textos);
                Assert.Contains("401", textos);
            }

            parametros.PathFileName = archivo("cuentas.pdf");
            Assert.True(controller.buildReport(parametros));
            Assert.StartsWith("%PDF", File.ReadAllText(parametros.PathFileName));

            // The folder is never created, so the write fails. buildReport reports this as false
            // instead of throwing.
            parametros.PathFileName = archivo("no-existe/cuentas.pdf");
            Assert.False(controller.buildReport(parametros));
        }

        [Fact]
        public void TheSatCatalogNeedsAMonthAndListsEachGroupedAccount()
        {
            agrupar(("102", "B"), ("102.01", "B1"), ("401", "I"));
            var dialogo = new VMDialogXmlCuentasSat();
            // With no month or year chosen, validation fails and gives a message.
            Assert.False(dialogo.isValid(out string error));
            Assert.NotEmpty(error);

            dialogo.PeriodoMonthSeleccionado = dialogo.PeriodosMonth.Single(m => m.NumberMes == "02");
            dialogo.PeriodoYearSeleccionado = dialogo.PeriodosYear.Single(y => y.Valor == "2026");
            dialogo.PathFileName = archivo("catalogo.xml");
            Assert.True(dialogo.isValid(out error));
            Assert.True(controller.printReportXml(dialogo.getParametros()));

            // The catalog's elements are in the SAT CatalogoCuentas 1.3 namespace, so Ctas must be
            // looked up with it.
            XNamespace ns = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/CatalogoCuentas";
            var catalogo = XElement.Load(dialogo.PathFileName);
            Assert.Equal(("1.3", Rfc, "02", "2026"), ((string)catalogo.Attribute("Version"), (string)catalogo.Attribute("RFC"), (string)catalogo.Attribute("Mes"), (string)catalogo.Attribute("Anio")));
            var ctas = catalogo.Elements(ns + "Ctas").ToList();
            // There is one Ctas per linked account, in this order. NumCta is the account number,
            // not the SAT code.
            Assert.Equal(new[] { "1020", "1020-01", "4010" }, ctas.Select(c => (string)c.Attribute("NumCta")));
            var caja = ctas[1];
            // SubCtaDe holds the parent's account number 1020, not its ListId B, and Nivel "2"
            // comes from Sublevel 1 plus one.
            Assert.Equal(("102.01", "2", "D", "1020"), ((string)caja.Attribute("CodAgrup"), (string)caja.Attribute("Nivel"), (string)caja.Attribute("Natur"), (string)caja.Attribute("SubCtaDe")));
            // A top-level account has no SubCtaDe attribute at all.
            Assert.Null(ctas[0].Attribute("SubCtaDe"));
            Assert.Equal("A", (string)ctas[2].Attribute("Natur"));
        }
    }
}
