/*
 * Shows the sub-accounts of one grouped account by binding a VMListSubCuentas built for it. The
 * account is fixed when the control is created.
 */
using JalmeNo.ViewModel;
using Model.Entities;
using System.Windows.Controls;

namespace JalmeNo.Cuentas
{
    /// <summary>
    /// Interaction logic for UCSubCuentas.xaml
    /// </summary>
    public partial class UCSubCuentas : UserControl
    {
        public UCSubCuentas(CuentaAgrupada cuenta)
        {
            InitializeComponent();
            DataContext = new VMListSubCuentas(cuenta);
        }
    }
}
