/*
 * Code-behind of the modal window for the SAT XML chart of accounts. It binds a view model created
 * together with the window and lets a save dialog pick the file path. It closes with a true result
 * only when the view model's validation passes, and otherwise shows the validation message.
 */
using JalmeNo.Dialogs;
using JalmeNo.ViewModel;
using Model.Entities;
using System;
using System.Windows;

namespace JalmeNo.Cuentas
{
    /// <summary>
    /// Interaction logic for DialogXmlCuentasSat.xaml
    /// </summary>
    public partial class DialogXmlCuentasSat : Window
    {
        private readonly VMDialogXmlCuentasSat viewModel = new VMDialogXmlCuentasSat();

        /// <summary>
        /// Read after ShowDialog returns true.
        /// </summary>
        public ParametrosReporteCuentas Parametros
        {
            get { return viewModel.getParametros(); }
        }

        public DialogXmlCuentasSat()
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void btnSelectedSaveFile_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled save dialog leaves the current path unchanged.
            viewModel.PathFileName = ArchivosSat.elegirArchivo(viewModel.PathFileName, "Guardar XML Cuentas");
        }

        private void btnReporteXml_Click(object sender, RoutedEventArgs e)
        {
            string msgValidacion;
            if (viewModel.isValid(out msgValidacion))
                DialogResult = true;
            else
                MessageBox.Show(msgValidacion, "Galteto", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
