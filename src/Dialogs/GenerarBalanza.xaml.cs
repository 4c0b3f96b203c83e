using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Dialogs
{
    /// <summary>
    /// Interaction logic for GenerarBalanza.xaml
    /// </summary>
    public partial class GenerarBalanza : UserControl
    {
        /// <summary>
        /// Control with no code-behind logic; its content comes from the markup.
        /// </summary>
        public GenerarBalanza()
        {
            InitializeComponent();
        }
    }
}
