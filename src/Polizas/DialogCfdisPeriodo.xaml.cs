/*
 * Shows the CFDIs of one period in edit mode. The constructor stores the period, and the Loaded
 * handler wraps that period in a UCCfdisPeriodo and adds it to mainPanel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for DialogCfdisPeriodo.xaml
    /// </summary>
    public partial class DialogCfdisPeriodo : Window
    {
        private DateTime periodo;
        public DialogCfdisPeriodo(DateTime periodo)
        {
            InitializeComponent();
            Loaded += DialogCfdisPeriodo_Loaded;
            this.periodo = periodo;
        }

        private void DialogCfdisPeriodo_Loaded(object sender, RoutedEventArgs e)
        {
            // The true flag puts the control in edit mode, which hides its first grid column.
            UCCfdisPeriodo ucCfdisPeriodo = new UCCfdisPeriodo(periodo, true);
            mainPanel.Children.Add(ucCfdisPeriodo);
        }
    }
}
