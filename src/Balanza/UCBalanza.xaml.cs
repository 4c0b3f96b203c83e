/*
 * Screen of the month's balanza. On load it binds a VMBalanza that it builds once and keeps across
 * reloads, and gives that view model a Yes/No prompt to ask before replacing a balanza already
 * stored for the month. The month picker sets the view model's date. The SAT button opens the XML
 * dialog for that date, and only when that dialog returns true does it write the report and tell
 * the user how it went.
 */
using JalmeNo.Dialogs;
using JalmeNo.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace JalmeNo.Balanza
{
    /// <summary>
    /// Interaction logic for UCBalanza.xaml
    /// </summary>
    public partial class UCBalanza : UserControl
    {
        private VMBalanza viewModel;

        public UCBalanza()
        {
            InitializeComponent();
            Loaded += UCBalanza_Loaded;
        }

        private void UCBalanza_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree. This check keeps
            // the same view model, its data and its prompt.
            if (viewModel == null)
            {
                viewModel = new VMBalanza();
                viewModel.QuestionToUserReplaceBalanza = questionToUserReplaceBalanza;
            }
            DataContext = viewModel;
        }

        private bool questionToUserReplaceBalanza()
        {
            return MessageBox.Show("Ya existe una balanza de este periodo. ¿Desea reemplazarla con los datos actuales de QuickBooks?",
                "Galteto", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        private void btnFecha_Click(object sender, RoutedEventArgs e)
        {
            MonthPicker.show(fecha => viewModel.Fecha = fecha);
        }

        private void btnSAT_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new DialogXmlBalanzaSat(viewModel.Fecha);
            dialog.Owner = Window.GetWindow(this);

            if (dialog.ShowDialog() == true)
            {
                // The path shown to the user is the one from the dialog's parameters, the same
                // path the report was written to.
                ArchivosSat.mostrarResultado(viewModel.generarReporteXml(dialog.Parametros), dialog.Parametros.PathFileName);
            }
        }
    }
}
