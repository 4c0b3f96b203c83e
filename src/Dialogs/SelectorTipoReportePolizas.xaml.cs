/*
 * Collects options for a policy report saved as Excel or PDF. The view model is built on the first
 * Loaded event and kept across reloads. Its Success flag is cleared on each load and set only by
 * the confirm button before the dialog closes. The caller then reads ViewModel for Success and
 * FullPathFile.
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
    /// Interaction logic for SelectorTipoReportePolizas.xaml
    /// </summary>
    public partial class SelectorTipoReportePolizas : UserControl
    {
        private VMSelectorTipoReportePoliza viewModel;
        private TipoReporte tipoReporte;

        public SelectorTipoReportePolizas(TipoReporte tipoReporte)
        {
            InitializeComponent();

            // ViewModel stays null until this handler has run once.
            Loaded += SelectorTipoReportePolizas_Loaded;
            this.tipoReporte = tipoReporte;
        }

        private void SelectorTipoReportePolizas_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel == null) { 
                viewModel = new VMSelectorTipoReportePoliza(tipoReporte);
            }

            DataContext = viewModel;
            // Clearing Success on each load stops an earlier confirmation from carrying over when
            // the dialog is shown again.
            viewModel.Success = false;
        }

        private void btnSuccess_Click(object sender, RoutedEventArgs e)
        {
            // Success is set before the close so the dialog host's closing code already sees it.
            viewModel.Success = true;
            DialogHost.CloseDialogCommand.Execute(null, null);
        }

        private void BtnSelectedFile_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            dialog.FileName = "ReportePolizas";
            dialog.Title = String.Format("Guardar Reporte de {0}", "Polizas");
            // Any format other than Excel is offered as PDF.
            dialog.Filter = tipoReporte.Equals(TipoReporte.Excel) ?
                "Excel (*.xlsx)|*.xlsx"
                : "Pdf (*.pdf)|*.pdf";

            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                // A cancelled save dialog leaves any earlier path in place.
                viewModel.FullPathFile = dialog.FileName;
            }
        }

        public VMSelectorTipoReportePoliza ViewModel {
            get
            {
                return this.viewModel;
            }
        }
    }
}
