/*
 * Code-behind for a WPF dialog that builds its view model only when the window's Loaded event
 * fires and makes it the DataContext. The add and remove buttons forward to that view model, so
 * they rely on the Loaded handler having run first.
 */
using JalmeNo.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.AgrupadorCuentas
{
    /// <summary>
    /// Lógica de interacción para DialogAgrupadorCuentas.xaml
    /// </summary>
    public partial class DialogAgrupadorCuentas : Window
    {
        VMDialogAgrupadorCuentas viewModel;
        public DialogAgrupadorCuentas()
        {
            InitializeComponent();
            Loaded += DialogAgrupadorCuentas_Loaded;
        }

        private void DialogAgrupadorCuentas_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel = new VMDialogAgrupadorCuentas();
            DataContext = viewModel;
        }

        private void btnAgregar_Click(object sender, RoutedEventArgs e)
        {
            viewModel.addSelectedAccountQB();
        }

        private void btnQuitar_Click(object sender, RoutedEventArgs e)
        {
            viewModel.removeSelectedAccountAgrupadas();
        }
    }
}
