using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Dialogs
{
    /// <summary>
    /// Interaction logic for GenerarArchivoSAT.xaml
    /// </summary>
    public partial class GenerarArchivoSAT : UserControl
    {
        /// <summary>
        /// Control with only a date picker and no code-behind logic.
        /// </summary>
        public GenerarArchivoSAT()
        {
            InitializeComponent();
        }
    }
}
