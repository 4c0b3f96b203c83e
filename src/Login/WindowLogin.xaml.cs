/*
 * Hosts the login control and answers its two callbacks. iniciarSesion checks the user, stores it
 * in Session, makes WindowEmpresa the main window and closes this one. cambiarIdioma sets the UI
 * culture and writes it to the culture app setting. It then rebuilds the login control, carrying
 * over the typed user name and password.
 */
using Controller;
using JalmeNo.Empresa;
using JalmeNo.ViewModel;
using Model.Concrete;
using System;
using System.Windows;
using System.Windows.Controls;
using Model.Entities;
using System.Threading;
using System.Configuration;
using System.Globalization;

namespace JalmeNo.Login
{
    /// <summary>
    /// Interaction logic for WindowLogin.xaml
    /// </summary>
    public partial class WindowLogin : Window
    {
        #region propiedades
        /// <summary>
        /// Idioma seleccionado; al cambiarlo se guarda en el item "culture" del App.Config.
        /// </summary>
        public string LangSwitch { get; set; } = null;
        #endregion

        /// <summary>
        /// Replaced with a new instance on every refresh, and read by iniciarSesion for validation.
        /// </summary>
        private UCLogin ucLogin;

        public WindowLogin()
        {
            InitializeComponent();
            this.Loaded += WindowLogin_Loaded;          
        }

        private void WindowLogin_Loaded(object sender, RoutedEventArgs e)
        {
            this.refreshMainGrid();
        }

        public void iniciarSesion()
        {
            VMLogin viewModel = ucLogin.getViewModel();

            if (viewModel.isUserValid())
            {
                // The validated user is shared through Session with the windows opened next.
                Session.Usuario = viewModel.CurrentUser;

                // The new window is made the application's main window and shown before this one
                // closes.
                Application.Current.MainWindow = new WindowEmpresa();
                Application.Current.MainWindow.Show();

                this.Close();
            }
            else
            {
                MessageBox.Show("Error. El usuario no se encuentra registrado en el sistema.", "ITA", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        public void cambiarIdioma (string lang)
        {
            LangSwitch = lang;
            SwitchLanguage();
        }

        public void SwitchLanguage()
        {
            // Only the current thread's UI culture changes. An unknown culture name makes
            // CultureInfo throw before anything is saved.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(this.LangSwitch);
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The indexer returns null when the config has no culture entry, so that entry must
            // exist.
            configuration.AppSettings.Settings["culture"].Value = this.LangSwitch;
            configuration.Save(ConfigurationSaveMode.Modified);
            // The refresh makes later AppSettings reads see the saved value.
            ConfigurationManager.RefreshSection("appSettings");

            this.refreshMainGrid();
        }

        private void refreshMainGrid()
        {
            // The first call, from Loaded, starts from an empty VMLogin. Later calls pass the old
            // control's view model so that the user name and password survive the rebuild.
            VMLogin viewModel = new VMLogin();
            if (ucLogin != null)
            {
                viewModel = ucLogin.getViewModel();
            }

            ucLogin = new UCLogin(viewModel);
            ucLogin.IniciarSesion = iniciarSesion;
            ucLogin.CambiarIdioma = cambiarIdioma;


             this.mainGrid.Children.Clear();
            this.mainGrid.Children.Add(ucLogin);
        }

    }

}
