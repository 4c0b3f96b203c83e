/*
 * Shows UCSubCuentas for manual testing with one hand-built grouped account. The constructor first
 * puts a company with a fixed RFC into the session. The Loaded handler then builds the account
 * with that same RFC and swaps the control into mainGrid.
 */
using JalmeNo.Cuentas;
using Model.Concrete;
using Model.Entities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.ITest
{
    /// <summary>
    /// Interaction logic for Test_SubcuentasAgrupadas.xaml
    /// </summary>
    public partial class Test_SubcuentasAgrupadas : Window
    {
        public Test_SubcuentasAgrupadas()
        {
            InitializeComponent();
            // Runs before Loaded is hooked, so the session already holds the company by the time
            // UCSubCuentas is built.
            this.initSesion();
            this.Loaded += Test_SubcuentasAgrupadas_Loaded;
        }

        private void initSesion()
        {
            Controller.Session.EmpresaSeleccionada = new global::Model.Entities.Empresa();
            Controller.Session.EmpresaSeleccionada.Rfc = "999999999999";
        }

        private void Test_SubcuentasAgrupadas_Loaded (object sender, RoutedEventArgs e)
        {
            CuentaAgrupada cuenta = new CuentaAgrupada();
            cuenta.AccountNumber = "101";
            cuenta.AccountSat = "101";
            cuenta.Activo = true;
            cuenta.Descripcion = "";
            cuenta.Fecha = new DateTime(2017, 1, 3);
            cuenta.FullName = "caja";
            cuenta.Level = "1";
            cuenta.ListId = "80000021-1483487943";
            cuenta.Naturaleza = "";
            cuenta.Padre = "0";
            // Matches the RFC given to the session company in initSesion.
            cuenta.Rfc = "999999999999";
            cuenta.Tipo = "atBank";

            var uc = new UCSubCuentas(cuenta);

            // Clearing first means a repeated Loaded replaces the control instead of stacking a
            // second one.
            this.mainGrid.Children.Clear();
            this.mainGrid.Children.Add(uc);
        }
    }
}
