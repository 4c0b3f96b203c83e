/*
 * Gathers report options for one subsystem and one output format. The view model is created on the
 * first Loaded event and reused on later loads. Its Success flag is cleared on each load and set
 * only by the confirm button just before the dialog closes. The owner reads ViewModel afterwards
 * for the result and the chosen file path.
 */
using JalmeNo.Model;
using JalmeNo.ViewModel;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectorNiveles.xaml
    /// </summary>
    public partial class SelectorNiveles : UserControl
    {
        private VMSelectorNiveles viewModel;
        private SubsistemaAplicacion modulo;
        /// <summary>
        /// Set at construction; it picks the save dialog's filter, Excel or PDF.
        /// </summary>
        private TipoReporte tipoReporte;

        public SelectorNiveles(TipoReporte tipoReporte, SubsistemaAplicacion modulo)
        {
            InitializeComponent();
            this.tipoReporte = tipoReporte;
            this.modulo = modulo;
            // The view model is created on Loaded, so ViewModel returns null until the control has
            // loaded once.
            Loaded += SelectorNiveles_Loaded;
        }

        private void SelectorNiveles_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                viewModel = new VMSelectorNiveles(tipoReporte, modulo);
            }

            DataContext = viewModel;
            // Cleared on every load so that a reopened dialog does not keep an earlier
            // confirmation.
            viewModel.Success = false;
        }

        private void btnSuccess_Click(object sender, RoutedEventArgs e)
        {
            // Set before closing so the value is in place when the dialog host's closing code
            // reads it.
            viewModel.Success = true;
            DialogHost.CloseDialogCommand.Execute(null, null);
        }

        private void BtnSelectedFile_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            // Any subsystem other than Cuentas gets the balance-report file name and title.
            dialog.FileName = modulo.Equals(SubsistemaAplicacion.Cuentas) ?
                "ReporteCuentas"
                : "ReporteBalanza";

            dialog.Title = String.Format("Guardar Reporte de {0}",
                modulo.Equals(SubsistemaAplicacion.Cuentas) ?
                "Cuentas"
                : "Balanza");

            dialog.Filter = tipoReporte.Equals(TipoReporte.Excel)?
                "Excel (*.xlsx)|*.xlsx"
                : "Pdf (*.pdf)|*.pdf";

            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                // A cancelled save dialog leaves the previous path unchanged.
                viewModel.FullPathFile = dialog.FileName;
            }
        }

        public VMSelectorNiveles ViewModel {
            get {
                return this.viewModel;
            }
        }
    }
}
