/*
 * Holds a menu entry's name, content, scroll bar visibilities and margin, and raises
 * PropertyChanged when any of them changes. Each setter passes its backing field by reference to
 * MutateVerbose, along with a callback from RaisePropertyChanged. The extension compares the old
 * and new values, stores the new one and raises the event under the calling property's name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Runtime.CompilerServices;

namespace JalmeNo.Model
{
    public class MenuItem : INotifyPropertyChanged

    {
        /// <summary>
        /// The constructor writes _name directly, so no event fires for it, and it sets Content
        /// through its property.
        /// </summary>
        public MenuItem(string name, object content)
        {
            _name = name;
            Content = content;
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            { this.MutateVerbose(ref _name, value, RaisePropertyChanged()); }
        }

        private object _content;
        public object Content
        {
            get { return _content; }
            set
            { this.MutateVerbose(ref _content, value, RaisePropertyChanged()); }
        }

        private ScrollBarVisibility _horizontalScrollBarVisibilityRequirement;
        public ScrollBarVisibility HorizontalScrollBarVisibilityRequirement
        {
            get { return _horizontalScrollBarVisibilityRequirement; }
            set
            { this.MutateVerbose(ref _horizontalScrollBarVisibilityRequirement, value, RaisePropertyChanged()); }
        }

        private ScrollBarVisibility _verticalScrollBarVisibilityRequirement;
        public ScrollBarVisibility VerticalScrollBarVisibilityRequirement
        {
            get { return _verticalScrollBarVisibilityRequirement; }
            set
            { this.MutateVerbose(ref _verticalScrollBarVisibilityRequirement, value, RaisePropertyChanged()); }
        }

        /// <summary>
        /// Defaults to 16 on every side. The scroll bar fields default to ScrollBarVisibility's
        /// zero value, Disabled.
        /// </summary>
        private Thickness _marginRequirement = new Thickness(16);
        public Thickness MarginRequirement
        {
            get { return _marginRequirement; }
            set
            { this.MutateVerbose(ref _marginRequirement, value, RaisePropertyChanged()); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Returns a fresh delegate that reads PropertyChanged when it fires, so handlers added
        /// later are still notified.
        /// </summary>
        private Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return args => this.PropertyChanged?.Invoke(this, args);
        }
    }

    public static class NotifyPropertyChangedExtension
    {
        /// <summary>
        /// CallerMemberName fills propertyName with the calling setter's property, for example
        /// "Name" from the Name setter.
        /// </summary>
        public static void MutateVerbose<TField>(this INotifyPropertyChanged instance, ref TField field, TField newValue, Action<PropertyChangedEventArgs> raise, [CallerMemberName] string propertyName = null)
        {
            // Equal values return early without an event: setting Name to its current value raises
            // nothing.
            if (EqualityComparer<TField>.Default.Equals(field, newValue)) return;
            field = newValue;
            // When raise is null, the field still changes but no event is raised.
            raise?.Invoke(new PropertyChangedEventArgs(propertyName));
        }
    }
}
