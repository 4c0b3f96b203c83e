/*
 * Screen of the grouped chart of accounts. It binds one VMCuentas that is built on the first load
 * and kept across reloads. It opens the account grouper and reloads the accounts when the grouper
 * closes. It shows the selected account's sub-accounts in a dialog host, and writes the SAT XML
 * chart of accounts when that dialog returns true.
 */
using JalmeNo.AgrupadorCuentas;
using JalmeNo.Dialogs;
using JalmeNo.ViewModel;
using MaterialDesignThemes.Wpf;
using Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Cuentas
{
    /// <summary>
    /// Interaction logic for UCCuentas.xaml
    /// </summary>
    public partial class UCCuentas : UserControl
    {
        private VMCuentas viewModel;

        public UCCuentas()
        {
            InitializeComponent();
            Loaded += UCCuentas_Loaded;
        }

        private void UCCuentas_Loaded(object sender, RoutedEventArgs e)
        {
            // Built on the first load, once the dashboard shows the screen with a company open.
            if (viewModel == null)
            {
                viewModel = new VMCuentas();
            }
            DataContext = viewModel;
        }

        private void btnAgrupar_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new DialogAgrupadorCuentas();
            dialog.Owner = Window.GetWindow(this);
            // ShowDialog blocks until the grouper closes, so the reload on the next line sees
            // whatever was grouped there.
            dialog.ShowDialog();
            viewModel.loadCuentas();
        }

        private void btnSubCuentas_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no row is selected or the selected item is not a
            // CuentaAgrupada.
            if (dgCuentas.SelectedItem is CuentaAgrupada cuenta)
            {
                // The null argument means no handler runs when the sub-account dialog closes.
                DialogHost.Show(new UCSubCuentas(cuenta), null);
            }
        }

        private void btnSAT_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new DialogXmlCuentasSat();
            dialog.Owner = Window.GetWindow(this);

            if (dialog.ShowDialog() == true)
            {
                ArchivosSat.mostrarResultado(viewModel.generarReporteXml(dialog.Parametros), dialog.Parametros.PathFileName);
            }
        }
    }
}
