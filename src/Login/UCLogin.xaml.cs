/*
 * Presents the login form and hands its two actions to the host: starting a session and switching
 * language. The control keeps its own VMLogin, seeded with the incoming user name and password,
 * and exposes it through getViewModel so the host can validate it.
 */
using JalmeNo.ViewModel;
using Model;
using Model.Entities;
using Model.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalmeNo.Login
{
    /// <summary>
    /// Interaction logic for UCLogin.xaml
    /// </summary>
    public partial class UCLogin : UserControl
    {
        #region propiedades
        /// <summary>
        /// Both actions are invoked without a null check, so the host must assign them before the
        /// user clicks or changes the language.
        /// </summary>
        public Action IniciarSesion { get; set; }
        public Action<string> CambiarIdioma { get; set; }
        #endregion

        #region miembros
        private VMLogin viewModel;
        #endregion

        #region constructor y loaded
        /// <summary>
        /// Only the user name and password are copied into a new VMLogin, and viewModel.CurrentUser
        /// must not be null.
        /// </summary>
        public UCLogin (VMLogin viewModel)
        {
            InitializeComponent();
            this.Loaded += UCLogin_Loaded;

            /// Hack para limpiar los datos del viewmodel que viene del forms
            this.viewModel = new VMLogin (){ CurrentUser = new Usuario() {Password = viewModel.CurrentUser.Password, UserName = viewModel.CurrentUser.UserName} };
        }

        private void UCLogin_Loaded (object sender, RoutedEventArgs e)
        {
            // The DataContext is set on Loaded rather than in the constructor.
            this.DataContext = viewModel;
        }

        #endregion

        public VMLogin getViewModel ()
        {
            return this.viewModel;
        }

        #region interfaz

        private void btnInicioSesion_Click (object sender, RoutedEventArgs e)
        {
            // The password is taken from the box at click time, so the host reads it from the view
            // model right after.
            viewModel.CurrentUser.Password = txtPassword.Password;
            IniciarSesion();
        }

        private void ComboIdioma_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item's Tag carries the culture name that is passed on to CambiarIdioma.
            string language = ((sender as ComboBox).SelectedItem as ComboBoxItem).Tag as string;
            CambiarIdioma(language);
        }

        private void TxtPassword_KeyDown (object sender, KeyEventArgs e)
        {
            // Enter runs the same path as the login button, and Escape closes the hosting window.
            if(e.Key == Key.Return)
            {
                this.btnInicioSesion_Click(sender, e);
            }
            else if(e.Key == Key.Escape)
            {
                var window = Window.GetWindow(this);
                window.Close();
            }
        }
        #endregion
    }
}
