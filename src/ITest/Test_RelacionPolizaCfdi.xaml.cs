/*
 * Shows UCRelacionPolizaCfdi for manual testing with three in-memory pólizas and the current
 * moment as the period. The control receives the list and the period directly, with no repository
 * or session set up.
 */
using JalmeNo.Polizas;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JalmeNo.ITest
{
    /// <summary>
    /// Interaction logic for Test_RelacionPolizaCfdi.xaml
    /// </summary>
    public partial class Test_RelacionPolizaCfdi : Window
    {
        public Test_RelacionPolizaCfdi()
        {
            InitializeComponent();
            this.Loaded += Test_RelacionPolizaCfdi_Loaded;
        }

        private void Test_RelacionPolizaCfdi_Loaded(object sender, RoutedEventArgs e)
        {
            var polizas = new List<RegistroPoliza>();
            // The first póliza carries 3200 and the other two share 1300. Their times are now,
            // plus two hours and plus three hours, so each entry differs.
            polizas.Add(new RegistroPoliza() { ListId = "17xxxx13", TotalAmount = 3200, TxnDate = DateTime.Now, TipoDocumento="Documento de prueba 001" });
            polizas.Add(new RegistroPoliza() { ListId = "27xxxx13", TotalAmount = 1300, TxnDate = DateTime.Now.AddHours(2), TipoDocumento = "Documento de prueba 002" });
            polizas.Add(new RegistroPoliza() { ListId = "37xxxx13", TotalAmount = 1300, TxnDate = DateTime.Now.AddHours(3), TipoDocumento = "Documento de prueba 003" });

            var periodo = DateTime.Now;
            // The control derives the month start from periodo itself, and its first Loaded
            // prepares the first póliza in this list.
            var uc = new UCRelacionPolizaCfdi(polizas, periodo);
            this.MainGrid.Children.Add(uc);
        }
    }
}
