/*
 * Code-behind of the modal window that gathers the options of the SAT XML balanza. The view model
 * is built for the month the caller had selected and holds every field. The save button fills its
 * path from a file dialog. The report button closes the window with a true result only when the
 * view model validates, and otherwise shows the view model's message.
 */
using JalmeNo.Dialogs;
using JalmeNo.ViewModel;
using Model.Entities;
using System;
using System.Windows;

namespace JalmeNo.Balanza
{
    /// <summary>
    /// Interaction logic for DialogXmlBalanzaSat.xaml
    /// </summary>
    public partial class DialogXmlBalanzaSat : Window
    {
        private readonly VMDialogXmlBalanzaSat viewModel;

        /// <summary>
        /// Read after ShowDialog returns true.
        /// </summary>
        public ParametrosReporteBalanza Parametros
        {
            get { return viewModel.getParametros(); }
        }

        public DialogXmlBalanzaSat(DateTime periodoSeleccionado)
        {
            InitializeComponent();
            viewModel = new VMDialogXmlBalanzaSat(periodoSeleccionado);
            DataContext = viewModel;
        }

        private void btnSelectedSaveFile_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PathFileName = ArchivosSat.elegirArchivo(viewModel.PathFileName, "Guardar XML Balanza");
        }

        private void btnReporteXml_Click(object sender, RoutedEventArgs e)
        {
            string msgValidacion;
            // Setting DialogResult on a window shown with ShowDialog closes it. On failure the
            // window stays open so the user can correct the fields.
            if (viewModel.isValid(out msgValidacion))
                DialogResult = true;
            else
                MessageBox.Show(msgValidacion, "Galteto", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
