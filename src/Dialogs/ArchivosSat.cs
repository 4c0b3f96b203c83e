using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Windows;

namespace JalmeNo.Dialogs
{
    /// <summary>
    /// What the SAT XML dialogs and screens share: choosing the file and telling how writing it went.
    /// </summary>
    public static class ArchivosSat
    {
        /// <summary>
        /// The file chosen in a save dialog; a cancelled dialog keeps the given path.
        /// </summary>
        public static string elegirArchivo(string pathFileName, string titulo)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            // MyComputer has no file-system path, so this gives an empty string and the dialog
            // picks its own default folder.
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            dlg.FileName = pathFileName;
            dlg.Title = titulo;
            dlg.Filter = "XML (*.xml)|*.xml";

            // ShowDialog returns a nullable bool, and only an explicit true means the user picked
            // a file.
            return dlg.ShowDialog() == true ? dlg.FileName : pathFileName;
        }

        public static void mostrarResultado(bool generado, string pathFileName)
        {
            if (generado)
            {
                var respuesta = MessageBox.Show("Reporte generado con éxito. ¿Desea abrirlo?", "Galteto", MessageBoxButton.YesNo, MessageBoxImage.Information);
                if (respuesta == MessageBoxResult.Yes)
                {
                    // Process.Start on a file path opens the report with whatever program the
                    // shell associates with its extension.
                    Process.Start(pathFileName);
                }
            }
            else
            {
                MessageBox.Show("Error al generar reporte", "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
