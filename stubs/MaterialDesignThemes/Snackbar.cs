// Stand-in for MaterialDesignThemes' Snackbar, its message queue and the {MessageQueue} markup
// extension: only what JalmeNo calls; no message is shown.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public interface ISnackbarMessageQueue
    {
    }

    /// <summary>
    /// The library's queue takes messages through its Enqueue methods. This one has no members, so
    /// nothing can be queued.
    /// </summary>
    public class SnackbarMessageQueue : ISnackbarMessageQueue
    {
    }

    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            "MessageQueue", typeof(SnackbarMessageQueue), typeof(Snackbar));

        public SnackbarMessageQueue MessageQueue
        {
            get { return (SnackbarMessageQueue)GetValue(MessageQueueProperty); }
            set { SetValue(MessageQueueProperty, value); }
        }
    }

    [MarkupExtensionReturnType(typeof(SnackbarMessageQueue))]
    public class MessageQueueExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new SnackbarMessageQueue();
        }
    }
}
