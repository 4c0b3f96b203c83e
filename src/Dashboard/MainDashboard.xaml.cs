/*
 * Runs the main dashboard window. It builds the dashboard view model around the snackbar's message
 * queue and exposes that snackbar through a static field. It closes the side menu when the left
 * mouse button is released, unless a scrollbar holds mouse capture. Clicking the icon button swaps
 * this window back to the login window.
 */
using JalmeNo.Login;
using JalmeNo.ViewModel;
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace JalmeNo.Dashboard
{
    /// <summary>
    /// Interaction logic for MainDashboard.xaml
    /// </summary>
    public partial class MainDashboard : Window
    {
        /// <summary>
        /// Set in every constructor run, so it holds the snackbar of the most recently built
        /// dashboard.
        /// </summary>
        public static Snackbar Snackbar;
        public MainDashboard()
        {
            InitializeComponent();

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(500);

            })
            .ContinueWith(t =>
            {
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

            DataContext = new VMDashboard(MainSnackbar.MessageQueue);
            Snackbar = MainSnackbar;
        }

        private void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Climbs from the element holding mouse capture through its visual parents; a
            // scrollbar in that chain means a scrollbar drag is ending, so the menu is left open.
            for (var dep = Mouse.Captured as DependencyObject; dep != null; dep = VisualTreeHelper.GetParent(dep))
            {
                if (dep is ScrollBar) return;
            }

            MenuToggleButton.IsChecked = false;
        }

        private void BtnIcon_Click(object sender, RoutedEventArgs e)
        {
            WindowLogin login = new WindowLogin();
            // The login window is shown before this one closes, so an open window exists
            // throughout the swap.
            login.Show();
            this.Close();
        }
    }
}
