/*
 * Relates policies to CFDIs for one period. The window stores the policy list and period from its
 * constructor, and on Loaded it passes both to a new UCRelacionPolizaCfdi that it places in
 * mainGrid.
 */
using JalmeNo.Properties;
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for DialogRelacionPolizaCfdis.xaml
    /// </summary>
    public partial class DialogRelacionPolizaCfdis : Window
    {
        private DateTime periodo;
        private List<RegistroPoliza> polizas;
        public DialogRelacionPolizaCfdis(List<RegistroPoliza> polizas, DateTime periodo)
        {
            InitializeComponent();
            Loaded += DialogRelacionPolizaCfdis_Loaded;
            // The fields are set after subscribing to Loaded. This still works because Loaded
            // cannot fire before the constructor returns.
            this.periodo = periodo;
            this.polizas = polizas;
        }

        private void DialogRelacionPolizaCfdis_Loaded(object sender, RoutedEventArgs e)
        {
            UCRelacionPolizaCfdi ucRelacionPolizaCfdis = new UCRelacionPolizaCfdi(polizas, periodo);
            mainGrid.Children.Add(ucRelacionPolizaCfdis);
        }
    }
}
