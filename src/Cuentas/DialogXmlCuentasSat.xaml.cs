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
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            dlg.FileName = viewModel.PathFileName;
            dlg.Title = "Guardar XML Cuentas";
            dlg.Filter = "XML (*.xml)|*.xml";

            if (dlg.ShowDialog() == true)
            {
                viewModel.PathFileName = dlg.FileName;
            }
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
