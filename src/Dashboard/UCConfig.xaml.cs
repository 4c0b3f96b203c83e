/*
 * Loads the configuration view and closes its menu toggle on a left-button release, unless the
 * mouse is captured by a scrollbar or one of its parts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace JalmeNo.Dashboard
{
    /// <summary>
    /// Interaction logic for UCConfig.xaml
    /// </summary>
    public partial class UCConfig : UserControl
    {
        public UCConfig()
        {
            InitializeComponent();
        }

        private void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The scrollbar test walks the capturing element's visual parents, so a drag on a
            // scrollbar's thumb also keeps the menu open.
            for (var dep = Mouse.Captured as DependencyObject; dep != null; dep = VisualTreeHelper.GetParent(dep))
            {
                if (dep is ScrollBar) return;
            }

            MenuToggleButton.IsChecked = false;
        }
    }
}
