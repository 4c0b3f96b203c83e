using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Dashboard
{
    /// <summary>
    /// Interaction logic for UCNoImplementado.xaml
    /// </summary>
    public partial class UCNoImplementado : UserControl
    {
        /// <summary>
        /// Placeholder view with no code-behind logic.
        /// </summary>
        public UCNoImplementado()
        {
            InitializeComponent();
        }
    }
}
