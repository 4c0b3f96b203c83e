/*
 * Edits a policy's data. On Loaded it builds VMDialogDatosPoliza from the given RegistroPoliza,
 * sets the view model's SaveError callback to show a warning box, and binds the view model as
 * DataContext.
 */
using JalmeNo.ViewModel;
using Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for UCDialogDatosPoliza.xaml
    /// </summary>
    public partial class UCDialogDatosPoliza : UserControl
    {
        private RegistroPoliza poliza;
        private VMDialogDatosPoliza viewModel;
        public UCDialogDatosPoliza(RegistroPoliza poliza)
        {
            InitializeComponent();
            this.poliza = poliza;
            Loaded += UCDatosPoliza_Loaded;
        }

        private void UCDatosPoliza_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, and each time a new view model replaces the previous
            // DataContext.
            viewModel = new VMDialogDatosPoliza(poliza);
            viewModel.SaveError = () => MessageBox.Show("Error al guardar los datos de la póliza", "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
            this.DataContext = viewModel;
        }
    }
}
