/*
 * Tests sign-in through VMLogin, and the save, list, update and delete cycle for a company through
 * VMDialogEmpresa, VMEmpresa and EmpresaController, all against the database that Escenario
 * prepares.
 */
using Controller;
using JalmeNo.ViewModel;
using Model.Entities;
using System.Linq;
using Xunit;

namespace JalmeNo.Tests
{
    public class SesionYEmpresasTests : Escenario
    {
        [Fact]
        public void SignInAcceptsTheSeededUserAndRefusesAWrongPassword()
        {
            var login = new VMLogin();
            login.CurrentUser.UserName = "admin";
            login.CurrentUser.Password = "admin";
            // The admin user with password admin is accepted in a fresh test database.
            Assert.True(login.isUserValid());

            login.CurrentUser.Password = "otra";
            Assert.False(login.isUserValid());
            // A login with no user name or password is refused as well.
            Assert.False(new VMLogin().isUserValid());
        }

        [Fact]
        public void ACompanyIsSavedListedUpdatedAndDeleted()
        {
            var lista = new VMEmpresa();
            // Kept so the test can show that reloading refills this same collection and does not
            // replace it.
            var empresas = lista.Empresas;

            // As DialogEmpresa saves, then WindowEmpresa reloads the list it shows.
            var dialogo = new VMDialogEmpresa();
            dialogo.Empresa.Rfc = "NUE020202XY9";
            dialogo.Empresa.Nombre = "Nueva";
            string mensaje = null;
            // SaveCommand reports success only through this callback, so the message is caught
            // here.
            dialogo.SaveSuccess = () => mensaje = dialogo.SuccessMsg;
            dialogo.SaveCommand.Execute(null);
            Assert.Equal("La empresa se guardó con éxito", mensaje);
            var nueva = dialogo.Empresa;
            lista.initEmpresas();
            Assert.Same(empresas, lista.Empresas);
            Assert.Contains(empresas, e => e.Rfc == "NUE020202XY9" && e.Nombre == "Nueva");

            nueva.Rfc = "CAM030303ZZ1";
            nueva.Logo = "logo.png";
            // update returns true and is checked by reading the company back through getAll.
            Assert.True(EmpresaController.getInstance().update(nueva));
            var guardada = EmpresaController.getInstance().getAll().Single(e => e.Id == nueva.Id);
            Assert.Equal(("CAM030303ZZ1", "logo.png"), (guardada.Rfc, guardada.Logo));

            // Deleting removes the company both from the list the view shows and from storage.
            Assert.True(lista.deleteEmpresa(empresas.Single(e => e.Id == nueva.Id)));
            Assert.DoesNotContain(empresas, e => e.Id == nueva.Id);
            Assert.DoesNotContain(EmpresaController.getInstance().getAll(), e => e.Id == nueva.Id);

            // A company deleted meanwhile is not updated, and its dialog does not say it was.
            var edicion = new VMDialogEmpresa(nueva);
            // Assert.Fail throws inside the callback, so any success report fails the test with
            // the message the dialog gave.
            edicion.SaveSuccess = () => Assert.Fail(edicion.SuccessMsg);
            edicion.SaveCommand.Execute(null);
        }
    }
}
