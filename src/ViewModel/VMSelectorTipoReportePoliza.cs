/*
 * Holds the choices of the entries report dialog: the entry report types from
 * FactoryTiposReportePoliza, the selected type and a desktop file path whose extension follows the
 * requested format. VMPolizas reads Success, the selected type and FullPathFile after the dialog
 * closes.
 */
using JalmeNo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace JalmeNo.ViewModel
{
    public class VMSelectorTipoReportePoliza : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string fullPathFile;
        private TipoReporte tipoReporte;

        /// <summary>
        /// tipoReporte must be stored before getFullPathFile reads it, and the collection must be
        /// created before loading fills it.
        /// </summary>
        public VMSelectorTipoReportePoliza(TipoReporte tipoReporte)
        {
            TiposReportesPolizas = new ObservableCollection<ItemTipoReportePoliza>();            
            this.tipoReporte = tipoReporte;
            FullPathFile = getFullPathFile();

            // This loads the entry report types. The first type is preselected.
            loadTiposReportePoliza();
        }

        private void loadTiposReportePoliza()
        {
            List<ItemTipoReportePoliza> list = FactoryTiposReportePoliza.getTipos();

            list.ForEach(t => TiposReportesPolizas.Add(t));

            // Null when the factory returns an empty list.
            TipoReportePolizaSeleccionado = TiposReportesPolizas.FirstOrDefault();
        }

        /// <summary>
        /// Excel gives ReportePolizas.xlsx on the desktop; any other format gives
        /// ReportePolizas.pdf.
        /// </summary>
        private string getFullPathFile()
        {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            string file = "ReportePolizas";
            string extension = tipoReporte.Equals(TipoReporte.Excel) ? ".xlsx" : ".pdf";

            string filenameFormat = string.Format("{0}{1}", file, extension);
            return System.IO.Path.Combine(desktopPath, filenameFormat);
        }

        public void notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ItemTipoReportePoliza TipoReportePolizaSeleccionado
        {
            get;set;
        }

        public ObservableCollection<ItemTipoReportePoliza> TiposReportesPolizas { get; set; }

        public bool Success { get;set; }

        public string FullPathFile
        {
            get
            {
                return fullPathFile;
            }
            set
            {
                if (value != fullPathFile)
                {
                    fullPathFile = value;
                    notify("FullPathFile");
                }
            }
        }
    }
}
