/*
 * Lists companies and acts on the row selected in dgEmpresas. VMEmpresa is built and bound on
 * Loaded. Opening a row stores the selected company in Session.EmpresaSeleccionada and replaces
 * this window with the main dashboard. Adding and editing open DialogEmpresa modally. Deleting
 * asks for Yes/No confirmation before calling the view model. Edit and delete show a resource
 * message when no row is selected.
 */
using JalmeNo.Dashboard;
using Controller;
using JalmeNo.ViewModel;
using Model.Entities;
using System;
using System.Windows;
using System.Windows.Controls;
using JalmeNo.Login;
using entities = Model.Entities;

namespace JalmeNo.Empresa
{
    /// <summary>
    /// Interaction logic for WindowEmpresa.xaml
    /// </summary>
    public partial class WindowEmpresa : Window
    {
        /// <summary>
        /// Null until Loaded has run; the button handlers rely on the window having loaded.
        /// </summary>
        private VMEmpresa viewModel;
        public WindowEmpresa()
        {
            InitializeComponent();

            Loaded += WindowEmpresa_Loaded;
        }

        private void WindowEmpresa_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel = new VMEmpresa();

            DataContext = viewModel;
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            Object empresaSeleccionada = dgEmpresas.SelectedItem;

            // With no row selected, nothing happens and this window stays open.
            if (null != empresaSeleccionada)
            {
                MainDashboard dashboard = new MainDashboard();

                // The as cast stores null if the selected row item is not an Empresa.
                Session.EmpresaSeleccionada = empresaSeleccionada as entities.Empresa;

                Close();
                dashboard.Show();
            }
        }


        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            entities.Empresa empresa = dgEmpresas.SelectedItem as entities.Empresa;

            if (empresa != null)
            {
                DialogEmpresa dialogEmpresa = new DialogEmpresa(empresa);
                dialogEmpresa.ShowDialog();
            }
            else
            {
                string msgError = Properties.Resources.ResourceManager.GetString("MensajeSeleccionarElemento");
                MessageBox.Show(msgError, "Galteto", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void btnAgregar_Click(object sender, RoutedEventArgs e)
        {
            DialogEmpresa dialogEmpresa = new DialogEmpresa(null);
            dialogEmpresa.ShowDialog();
            // The list is reloaded after the modal dialog returns, whatever result it closed with.
            viewModel.initEmpresas();
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            entities.Empresa empresa = dgEmpresas.SelectedItem as entities.Empresa;

            if (empresa != null)
            {
                string msgPregunta = Properties.Resources.ResourceManager.GetString("MensajePreguntaRealizarAccion");
                // Only an explicit Yes deletes; No or closing the box leaves the record untouched.
                if (MessageBox.Show(msgPregunta, "Galteto", MessageBoxButton.YesNo, MessageBoxImage.Asterisk).Equals(MessageBoxResult.Yes))
                {
                    viewModel.deleteEmpresa(empresa);
                }
            }
            else
            {
                string msgError = Properties.Resources.ResourceManager.GetString("MensajeSeleccionarElemento");
                MessageBox.Show(msgError, "Galteto", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
    }
}
