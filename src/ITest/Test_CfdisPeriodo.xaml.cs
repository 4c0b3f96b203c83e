/*
 * Hosts a UCCfdisPeriodo for manual testing: once the window loads, the control is created for the
 * first day of the current month and placed in MainGrid.
 */
using JalmeNo.Polizas;
using Model.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.ITest
{
    /// <summary>
    /// Interaction logic for Test_CfdisPeriodo.xaml
    /// </summary>
    public partial class Test_CfdisPeriodo : Window
    {
        public Test_CfdisPeriodo()
        {
            InitializeComponent();
            this.Loaded += Test_CfdisPeriodo_Loaded;
        }

        private void Test_CfdisPeriodo_Loaded(object sender, RoutedEventArgs e)
        {
            // The second argument is true here, while UCRelacionPolizaCfdi passes false for the
            // same control.
            var uc = new UCCfdisPeriodo(MyHelpers.startMonth(DateTime.Now), true);
            this.MainGrid.Children.Add(uc);
        }
    }
}
