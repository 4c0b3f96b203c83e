/*
 * Shows a UCDialogDatosPoliza filled with a sample póliza for manual testing. On load it looks up
 * a company by a fixed RFC through SqlEmpresaRepository and stores it as the session's selected
 * company. Only then does it build the dialog control and add it to mainGrid.
 */
using JalmeNo.Empresa;
using JalmeNo.Login;
using JalmeNo.Polizas;
using JalmeNo.ViewModel;
using Model.Abstract;
using Model.Concrete;
using Model.Entities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.ITest
{
    /// <summary>
    /// Interaction logic for Test_DialogDatosPoliza.xaml
    /// </summary>
    public partial class Test_DialogDatosPoliza : Window
    {
        public Test_DialogDatosPoliza()
        {
            InitializeComponent();
            this.Loaded += Test_DialogDatosPoliza_Loaded;
        }

        private void Test_DialogDatosPoliza_Loaded(object sender, RoutedEventArgs e)
        {
            SqlEmpresaRepository repository = new SqlEmpresaRepository(null);
            // All companies are loaded into memory before filtering. FirstOrDefault yields null
            // when none has this RFC, so the session then holds no company.
            global::Model.Entities.Empresa empresa  = repository.getEmpresas().ToList().Where (em => em.Rfc == "AAAAAAAAAAAAA").FirstOrDefault();
            
            Controller.Session.EmpresaSeleccionada = empresa;

            // Sample values only; TotalAmount 1300 at ExchangeRate 19.5 is what the dialog
            // receives.
            RegistroPoliza poliza = new RegistroPoliza() { Referencia = "Referencia", Cliente = "Cliente", Proyecto = "Proyecto", TotalAmount = 1300, ExchangeRate = 19.5f, TxnId = "Prueba", Tipo = "2", CustomerRefId = "80000039-1529698778" };
            UCDialogDatosPoliza uc = new UCDialogDatosPoliza(poliza);
            this.mainGrid.Children.Add(uc);
        }


    }
}
