/*
 * Shows a month picker through the dialog host. The calendar is kept in year view, where a click
 * chooses a month, and any switch to day view is reverted. Accepting stores the calendar's display
 * date as its DataContext and closes the dialog. The static show method reads that value in the
 * closing callback.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Dialogs
{
    public partial class MonthPicker 
    {
        public MonthPicker()
        {
            InitializeComponent();  
            // WPF elements default to an en-US language, so this makes the month names follow the
            // current UI culture.
            DteSelectedMonth.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.Name);
            DteSelectedMonth.DisplayMode = CalendarMode.Year;
        }

        private void DteSelectedMonth_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            // A month click in year view switches the calendar to month view; forcing year view
            // back keeps the grid on months while DisplayDate has already moved to the clicked
            // month.
            DteSelectedMonth.DisplayMode = System.Windows.Controls.CalendarMode.Year;
        }

        private void DteSelectedMonth_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {

        }

        private void DteSelectedMonth_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void BtnAceptarSeleccionFecha_Click(object sender, RoutedEventArgs e)
        {
            // The DateTime placed here is what show's closing callback tests for.
            DteSelectedMonth.DataContext = DteSelectedMonth.DisplayDate;
            DialogHost.CloseDialogCommand.Execute(null, null);
        }

        /// <summary>
        /// Shows the picker through the dialog host and hands the accepted month to seleccionado;
        /// a cancelled picker hands nothing.
        /// </summary>
        public static void show(Action<DateTime> seleccionado)
        {
            var picker = new MonthPicker();
            // The closing handler runs on every close, so the type test is what separates
            // acceptance from other ways of closing.
            DialogHost.Show(picker, (s, e) =>
            {
                if (picker.DteSelectedMonth.DataContext is DateTime fecha)
                    seleccionado(fecha);
            });
        }

       
    }
}
