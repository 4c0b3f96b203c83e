using JalmeNo.ViewModel;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for UCRelacionPolizaCfdi.xaml
    /// </summary>
    public partial class UCRelacionPolizaCfdi : UserControl
    {
        #region miembros
        private VMRelacionPolizaCfdi viewModel;
        private DateTime periodo;
        private List<RegistroPoliza> polizas;

        #endregion

        #region ctor y loaded
        public UCRelacionPolizaCfdi( List<RegistroPoliza>  polizas, DateTime periodo)
        {
            InitializeComponent();
            this.periodo = periodo;
            this.polizas = polizas;
            this.Loaded += UCRelacionPolizaCfdi_Loaded;
        }


        private void UCRelacionPolizaCfdi_Loaded(object sender, RoutedEventArgs e)
        {
            // The invoice list is built and added to the panel below on the first Loaded only; a
            // later Loaded keeps the list and view model already wired.
            if (viewModel != null)
                return;
            var ucCfdisPeriodo = new UCCfdisPeriodo(MyHelpers.startMonth(periodo), false);
            VMCfdisPeriodo vm = ucCfdisPeriodo.getViewModel();
            
            if(viewModel == null)
            {
                viewModel = new VMRelacionPolizaCfdi(polizas, periodo);
                // The two view models are wired in both directions: this one marks invoices in the
                // list, and the list reports selection changes back here.
                viewModel.MarkAsSelected = vm.markAsSelected;
                vm.SelectionChanged = viewModel.SelectionChanged;
                // Moving to another póliza clears the marks and checks left by the one before.
                viewModel.PropertyChanged += (s, args) =>
                {
                    if (args.PropertyName == nameof(viewModel.Poliza))
                        vm.VMCfdis.ToList().ForEach(c => { c.HasRelacion = false; c.IsSelected = false; });
                };

                // Prepares using the first entry; with an empty list FirstOrDefault passes null.
                viewModel.prepare(polizas.FirstOrDefault());
            }

            panelCfdis.Children.Add(ucCfdisPeriodo);
            this.DataContext = viewModel;
        }
        #endregion
        #region interfaz

        private void BtnDatosPago_Click(object sender, RoutedEventArgs e)
        {
           // Uses the entry that the view model currently holds as Poliza, which prepare set on
           // load.
           var dialog = new DialogDatosPoliza(viewModel.Poliza);
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
        }
        #endregion
    }
}
