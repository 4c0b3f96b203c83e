/*
 * Loads the start-page markup and supplies the click handlers its buttons name; each handler body
 * is empty, so those clicks run no code in this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Dashboard
{
    /// <summary>
    /// Interaction logic for UCInicio.xaml
    /// </summary>
    public partial class UCInicio : UserControl
    {
        public UCInicio()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The markup refers to these handlers by name, so removing one while the markup still
        /// names it makes the build fail.
        /// </summary>
        private void GitHubButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void TwitterButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void ChatButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void EmailButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void DonateButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void BtnContabilidad_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnSoporte_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
