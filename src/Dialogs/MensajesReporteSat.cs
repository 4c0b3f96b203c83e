using System.Diagnostics;
using System.Windows;

namespace JalmeNo.Dialogs
{
    /// <summary>
    /// What the screens say after writing a SAT XML file.
    /// </summary>
    public static class MensajesReporteSat
    {
        public static void mostrar(bool generado, string pathFileName)
        {
            if (generado)
            {
                var x = MessageBox.Show("Reporte generado con éxito. ¿Desea abrirlo?", "Galteto", MessageBoxButton.YesNo, MessageBoxImage.Information);
                if (x == MessageBoxResult.Yes)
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
