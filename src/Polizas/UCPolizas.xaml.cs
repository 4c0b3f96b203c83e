/*
 * Runs the pólizas screen on a VMPolizas and opens its dialogs. The view model is created on the
 * first Loaded and given two callbacks, so it can ask this control to show either the CFDI loading
 * dialog or the póliza–CFDI relation dialog. The buttons pick the working month and export the SAT
 * XML for that month.
 */
using JalmeNo.ViewModel;
using Model.Entities;
using Model.Helpers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using System.Diagnostics;
using JalmeNo.Empresa;
using Controller;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for UCPolizas.xaml
    /// </summary>
    public partial class UCPolizas : UserControl
    {
        #region miembros
        private VMPolizas viewModel;
        #endregion

        #region constructor y loaded
        public UCPolizas ()
        {
            InitializeComponent();
            this.Loaded += UCPolizas_Loaded;
        }

        private void UCPolizas_Loaded(object sender, RoutedEventArgs e)
        {
            // Later Loaded events reuse the existing view model, so the month and pólizas survive.
            // The button handlers assume Loaded has already run.
            if (viewModel == null)
            {
                viewModel = new VMPolizas();

                viewModel.DisplayViewCargarCfdi = displayViewCargarCfdi;
                viewModel.DisplayViewRelacionarCfdi = displayViewRelacionarPolizaConCfdi;
            }

            this.DataContext = viewModel;
        }
        #endregion

        #region interfaz
        private void btnFecha_Click(object sender, RoutedEventArgs e)
        {
            // The picker's callback sets Fecha, which the SAT and CFDI dialogs later read.
            Dialogs.MonthPicker.show(fecha => viewModel.Fecha = fecha);
        }

        private void btnSAT_Click (object sender, RoutedEventArgs e)
        {
            var dialog = new DialogXmlPolizasSat(viewModel.Fecha);
            dialog.Owner = Window.GetWindow(this);

            // ShowDialog returns a nullable bool, and only true generates the report. The dialog's
            // parameters supply both the report input and the output path.
            if (dialog.ShowDialog() == true)
            {
                Dialogs.ArchivosSat.mostrarResultado(viewModel.generarReporteXml(dialog.Parametros), dialog.Parametros.PathFileName);
            }
        }
        #endregion

        #region popups
        private void displayViewRelacionarPolizaConCfdi(RegistroPoliza poliza)
        {
            // A null póliza opens nothing. Otherwise the dialog gets every póliza in the list, not
            // only this one, together with the current month.
            if(poliza != null)
            {
                var dialog = new DialogRelacionPolizaCfdis(viewModel.Polizas.ToList(), viewModel.Fecha);
                dialog.Owner = Window.GetWindow(this);
                dialog.ShowDialog();
            }
        }

        private void displayViewCargarCfdi ()
        {
            // The period passed to the dialog starts on the first day of the selected month.
            var dialog = new DialogCfdisPeriodo(MyHelpers.startMonth(viewModel.Fecha));
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
        }
        #endregion


    }
}
