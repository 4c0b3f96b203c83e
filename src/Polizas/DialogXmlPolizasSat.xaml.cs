/*
 * Collects the settings for exporting a period's policies as SAT XML. On Loaded it binds the
 * public viewModel, creating one for the chosen period only if the caller has not already set it.
 * The browse button writes the chosen path into the view model. The report button closes the
 * dialog with DialogResult true only when validation passes, and the caller then reads Parametros.
 */
using JalmeNo.ViewModel;
using Model.Entities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for DialogXmlPolizasSat.xaml
    /// </summary>
    public partial class DialogXmlPolizasSat : Window
    {
        public VMDialogXmlPolizasSat viewModel = null;
        private DateTime periodoSeleccionado;
        public ParametrosReportePolizas Parametros
        {
            get 
            {
                // This reads from viewModel, so it works only after Loaded has created the view
                // model or the caller has assigned one.
                return viewModel.getParametros();
            }
        }

        public DialogXmlPolizasSat(DateTime periodoSeleccionado)
        {
            InitializeComponent();
            Loaded += DialogXmlPolizasSat_Loaded;
            this.periodoSeleccionado = periodoSeleccionado;
        }

        private void DialogXmlPolizasSat_Loaded(object sender, RoutedEventArgs e)
        {
            if(viewModel == null)
            {
                viewModel = new VMDialogXmlPolizasSat(periodoSeleccionado);
            }
            this.DataContext = viewModel;
        }

        private void btnSelectedSaveFile_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PathFileName = Dialogs.ArchivosSat.elegirArchivo(viewModel.PathFileName, "Guardar XML Cuentas");
        }

        private void btnReporteXml_Click(object sender, RoutedEventArgs e)
        {
            string msgValidacion = "";
            if (viewModel.isValid(out msgValidacion))
                this.DialogResult = true;
            else
                MessageBox.Show(msgValidacion, "Galteto", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
