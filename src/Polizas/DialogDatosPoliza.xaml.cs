/*
 * Shows a policy's data by hosting UCDialogDatosPoliza. The constructor keeps the RegistroPoliza,
 * and once the window loads, the control is created with it and placed in mainGrid.
 */
using Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for DialogDatosPoliza.xaml
    /// </summary>
    public partial class DialogDatosPoliza : Window
    {
        private RegistroPoliza poliza;
        public DialogDatosPoliza(RegistroPoliza poliza)
        {
            InitializeComponent();
            this.poliza = poliza;
            Loaded += DialogDatosPoliza_Loaded;
        }

        private void DialogDatosPoliza_Loaded(object sender, RoutedEventArgs e)
        {
            // The control gets the same RegistroPoliza reference that was passed to the window.
            UCDialogDatosPoliza ucDatosPoliza = new UCDialogDatosPoliza(poliza);
            mainGrid.Children.Add(ucDatosPoliza);
        }
    }
}
