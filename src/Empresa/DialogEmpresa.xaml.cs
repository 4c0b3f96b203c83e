/*
 * Window for creating or editing a company, driven by VMDialogEmpresa. The window hands the view
 * model two callbacks. One shows a confirmation message and closes the window with a true result.
 * The other opens an image picker and returns its path. When the view model reports IsSave,
 * loading first asks for a .qbw file, and cancelling that prompt closes the window with a false
 * result.
 */
using JalmeNo.ViewModel;
using Microsoft.Win32;
using System;
using System.Windows;
using entities = Model.Entities;
using Controller;

namespace JalmeNo.Empresa
{
    /// <summary>
    /// Interaction logic for DialogEmpresa.xaml
    /// </summary>
    public partial class DialogEmpresa : Window
    {
        private VMDialogEmpresa viewModel;
        public DialogEmpresa(entities.Empresa empresa)
        {
            InitializeComponent();

            viewModel = new VMDialogEmpresa(empresa);
            // The view model calls these delegates, and the window supplies the message boxes and
            // file pickers behind them.
            viewModel.SaveSuccess = () => saveSuccess();
            viewModel.SelectedFile = () => selectedFile();

            Loaded += DialogEmpresa_Loaded;
        }

        private void DialogEmpresa_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel.IsSave)
            {
                var pathFileQB = selectedFileQB();
                if (!string.IsNullOrEmpty(pathFileQB))
                {
                    // The path reaches the view model before DataContext is set, so the bindings
                    // see it when they first resolve.
                    viewModel.setFileQB(pathFileQB);
                }
                else
                {
                    // Assigning DialogResult closes a window opened with ShowDialog, so declining
                    // the file ends the dialog with false.
                    DialogResult = false;
                }
            }

            DataContext = viewModel;
        }

        private void saveSuccess() {
            MessageBox.Show(viewModel.SuccessMsg, "Galteto", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            // Closes the window and makes ShowDialog return true to the caller.
            DialogResult = true;
        }

        private string selectedFile()
        {
            // An empty string is returned when the picker is cancelled; callers must treat it as
            // no selection.
            string filePath = "";

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".png";
            dialog.Filter = "JPEG Files (*.jpeg)|*.jpeg|PNG Files (*.png)|*.png|JPG Files (*.jpg)|*.jpg|GIF Files (*.gif)|*.gif";

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                filePath = dialog.FileName;
            }

            return filePath;
        }

        private string selectedFileQB()
        {
            // Like selectedFile, this returns an empty string on cancel, which the Loaded handler
            // treats as declining.
            string filePath = "";

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".png";
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            dialog.Filter = "Archivos qbw|*.qbw";

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                filePath = dialog.FileName;
            }

            return filePath;
        }
    }
}
