// Stand-in for MaterialDesignThemes' DialogHost: Show opens the content in a small modal window
// owned by the active one, and CloseDialogCommand, executed from inside the content, closes it.
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogClosingEventArgs : RoutedEventArgs
    {
    }

    public static class DialogHost
    {
        public static RoutedCommand CloseDialogCommand { get; } = new RoutedCommand("CloseDialog", typeof(DialogHost));

        public static Task<object> Show(object content, DialogClosingEventHandler closingEventHandler)
        {
            var window = new Window
            {
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
            };
            window.CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) => window.Close()));
            window.Closed += (s, e) => closingEventHandler?.Invoke(window, new DialogClosingEventArgs());
            window.ShowDialog();
            return Task.FromResult<object>(null);
        }
    }
}
