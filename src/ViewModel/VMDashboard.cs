/*
 * Supplies the main window's navigation and header data: a fixed set of menu entries, each pairing
 * a resource title with its user control, plus the current date and the selected company and user
 * names. The controls are created once in the constructor and kept in MenuItems for the life of
 * the view model, while the header names are read from Controller.Session on every get.
 */
using JalmeNo.Balanza;
using JalmeNo.Cuentas;
using JalmeNo.Dashboard;
using JalmeNo.Model;
using JalmeNo.Polizas;
using JalmeNo.Properties;
using MaterialDesignThemes.Wpf;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace JalmeNo.ViewModel
{
    public class VMDashboard : INotifyPropertyChanged
    {
        private DateTime _fecha;

        public event PropertyChangedEventHandler PropertyChanged;

        public VMDashboard(ISnackbarMessageQueue snackbarMessageQueue)
        {
            // A null queue throws ArgumentNullException before any control is created.
            if (snackbarMessageQueue == null) throw new ArgumentNullException("snackbarMessageQueue");
            // Array order is the menu order; every entry but Inicio asks for an automatic vertical
            // scroll bar.
            MenuItems = new[]
            {
                new Model.MenuItem(Resources.Inicio, new UCInicio()),
                new Model.MenuItem(Resources.Cuentas, new UCCuentas()) {VerticalScrollBarVisibilityRequirement = ScrollBarVisibility.Auto},
                new Model.MenuItem(Resources.Balanza, new UCBalanza()){ VerticalScrollBarVisibilityRequirement = ScrollBarVisibility.Auto},
                new Model.MenuItem(Resources.Polizas, new UCPolizas()) { VerticalScrollBarVisibilityRequirement = ScrollBarVisibility.Auto,  },
                new Model.MenuItem(Resources.Configuracion, new UCConfig()) { VerticalScrollBarVisibilityRequirement = ScrollBarVisibility.Auto,}
            };


            // Assigned through the property, so MutateVerbose runs as it does for any later
            // change.
            Fecha = DateTime.Today;
        }

        public Model.MenuItem[] MenuItems { get; }

        public DateTime Fecha
        {
            get { return _fecha; }
            set { this.MutateVerbose(ref _fecha, value, RaisePropertyChanged()); }
        }

        private Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return args => PropertyChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Neither name raises PropertyChanged, so a binding shows the value current when it reads;
        /// S/N is returned when no company or user is set.
        /// </summary>
        public string Compania
        {
            get
            {
                return Controller.Session.EmpresaSeleccionada?.Nombre ?? "S/N";
            }
        }
        public string Usuario
        {
            get
            {
                return Controller.Session.Usuario?.UserName ?? "S/N";
            }
        }
    }
}
