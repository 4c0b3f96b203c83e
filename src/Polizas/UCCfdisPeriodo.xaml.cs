/*
 * Lists a period's CFDIs through VMCfdisPeriodo. The constructor builds the view model and gives
 * it three callbacks: a multi-file XML picker, a yes/no confirmation before all CFDIs and their
 * relations are deleted, and an information box for save messages. The control binds the view
 * model as DataContext only on Loaded, and getViewModel hands that same instance to the host.
 */
using JalmeNo.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JalmeNo.Polizas
{
    /// <summary>
    /// Interaction logic for UCCfdisPeriodo.xaml
    /// </summary>
    public partial class UCCfdisPeriodo : UserControl
    {
        private VMCfdisPeriodo viewModel;
        private DateTime periodo;
        private bool isEditMode;
        public UCCfdisPeriodo(DateTime periodo, bool isEditMode)
        {
            InitializeComponent();
            this.periodo = periodo;
            this.isEditMode = isEditMode;
            Loaded += UCCfdisPeriodo_Loaded;
            // The view model is created here, not on Loaded, so its callbacks are wired before
            // binding and getViewModel never returns null.
            viewModel = new VMCfdisPeriodo(periodo, isEditMode);
            viewModel.OpenFormAndSelectedFiles = openFormAndSelectedFiles;
            viewModel.QuestionDeletedCfdis = questionDeletedCfdis;
            viewModel.DisplaySavedCfdis = displaySavedCfdis;
        }

        private void UCCfdisPeriodo_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = viewModel;
            if (isEditMode)
            {
                // Edit mode collapses the first column of dgCfdis instead of removing it, so the
                // indices of the other columns do not change.
                dgCfdis.Columns[0].Visibility = Visibility.Collapsed;
            }
        }

        private bool questionDeletedCfdis()
        {
            // The method returns true only for a Yes answer; any other result returns false.
            return MessageBox.Show("Se eliminaran todos los CFDIS y sus relaciones. ¿Desea continuar?",
               "Fenix", MessageBoxButton.YesNo, MessageBoxImage.Question)
               .Equals(MessageBoxResult.Yes);
        }

        private void displaySavedCfdis(string msg)
        {
            MessageBox.Show(msg, "Fenix", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private List<String> openFormAndSelectedFiles()
        {
            List<String> listaArchivos = new List<string>();

            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
            openFileDlg.Multiselect = true;
            openFileDlg.Title = "Carga Masiva de Xmls";
            openFileDlg.Filter = "Archivos xml|*.xml";

            //Si se presiona el boton Ok en la ventana de dialogo se cargan los archivos seleccionados
            if (openFileDlg.ShowDialog() == true)
            {
                // If the dialog is cancelled, the list stays empty, so the view model gets an
                // empty list rather than null.
                listaArchivos = openFileDlg.FileNames.ToList();
            }
            return listaArchivos;
        }

        public VMCfdisPeriodo getViewModel()
        {
            return viewModel;
        }
    }
}
