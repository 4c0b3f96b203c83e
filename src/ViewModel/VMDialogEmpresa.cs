/*
 * Backs the company create-or-edit dialog. The constructor fixes the mode once: no company means
 * Save with a new Empresa, otherwise Update on the passed instance, and both SaveCommand and
 * IsSave follow that mode. The view must set SelectedFile before the logo command runs and
 * SaveSuccess before a save succeeds, since both are invoked directly.
 */
using JalmeNo.Properties;
using Model.Entities;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace JalmeNo.ViewModel
{
    using Empresa = global::Model.Entities.Empresa;

    public class VMDialogEmpresa
    {
        private TipoDialog tipoDialog;
        private ICommand saveCommand;
        private ICommand selectedLogoCommand;
        private Controller.EmpresaController controller;

        public VMDialogEmpresa(Empresa empresa = null)
        {
            tipoDialog = TipoDialog.Update;
            this.Empresa = empresa;
            controller = Controller.EmpresaController.getInstance();
            if (empresa == null)
            {
                tipoDialog = TipoDialog.Save;
                this.Empresa = new Empresa();
            }
        }

        public void setFileQB(string pathQB)
        {
            // The name is the file name up to its first dot: a path ending in Acme.QB.qbw gives
            // Acme, and a name with no dot is used whole.
            var nombreArchivoQB = Path.GetFileName(pathQB);
            if (nombreArchivoQB.Contains("."))
            {
                nombreArchivoQB = nombreArchivoQB.Split('.').FirstOrDefault();
            }
            this.Empresa.Nombre = nombreArchivoQB;
        }

        private void selectedLogo()
        {
            var pathFile = SelectedFile.Invoke();
            // A null or empty path leaves the logo unchanged.
            if (!string.IsNullOrEmpty(pathFile))
            {
                this.Empresa.Logo = pathFile;
            }
        }
        private void saveEmpresa()
        {
            // SaveSuccess, with its success message, is invoked only when the controller saved.
            var success = controller.save(this.Empresa);
            if (success)
            {
                this.SuccessMsg = Resources.ResourceManager.GetString("MensajeGuardarEmpresa");
                this.SaveSuccess();
            }
        }

        private void updateEmpresa()
        {
            var success = controller.update(this.Empresa);
            if (success)
            {
                // The success text is looked up by key in the resources; GetString returns null
                // when the key is missing.
                this.SuccessMsg = Resources.ResourceManager.GetString("MensajeActualizarEmpresa");
                this.SaveSuccess();
            }
        }

        public ICommand SaveCommand
        {
            get 
            {
                // The action is picked on every read, but only the first read builds the command;
                // this holds because tipoDialog is assigned only in the constructor.
                Action action = null;
                if (tipoDialog.Equals(TipoDialog.Save))
                {
                    action = () => saveEmpresa();
                }
                else 
                {
                    action = () => updateEmpresa();
                }
                return saveCommand ?? (saveCommand = new CommandHandler(action,()=> true)); 
            }
        }
        public ICommand SelectedLogoCommand
        {
            get { return selectedLogoCommand ?? (selectedLogoCommand = new CommandHandler(() => selectedLogo(), () => true)); }
        }
        public bool IsSave
        {
            get
            {
                return tipoDialog.Equals(TipoDialog.Save);
            }
        }
        public Empresa Empresa { get; set; }

        public Action SaveSuccess { get; set; }
        public Func<string> SelectedFile { get; set; }
        public string SuccessMsg { get; set; }
    }
}
