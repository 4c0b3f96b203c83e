/*
 * Holds the options for writing a period's polizas to an XML file. The request types come from
 * CatalogosController and the first one is preselected. The output path on the desktop is rebuilt
 * from RFC, type and month whenever the type changes, raising PathFileName for the view.
 * getParametros packs month, year, path, the chosen type and Tramite into a
 * ParametrosReportePolizas.
 */
namespace JalmeNo.ViewModel
{
    using Controller;
    using global::Model.Entities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    public class VMDialogXmlPolizasSat : INotifyPropertyChanged
    {
        private CatalogosController controller;
        private DateTime periodoSeleccionado;

        public VMDialogXmlPolizasSat(DateTime periodoSeleccionado)
        {
            // init needs the controller, so it is set first.
            controller = CatalogosController.getInstance();
            this.periodoSeleccionado = periodoSeleccionado;
            init();
            // init already built the path through the TipoSolicitud setter, and this call yields
            // the same name.
            setPathSaveFile();
        }

        private void init()
        {
            TiposSolicitud = controller.getTiposEnvioPoliza().ToList();
            // The first type is preselected, as the other SAT dialogs preselect their month.
            TipoSolicitud = TiposSolicitud.FirstOrDefault();
        }

        private void setPathSaveFile()
        {
            string desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // With no company selected, the name starts without an RFC.
            string rfc = Session.EmpresaSeleccionada?.Rfc??"";

            // Name is RFC, request type, two-digit month and "CT", e.g. month 3 gives
            // "...03CT.xml". The type part is the chosen type's.
            string fileName = $"{rfc}{TipoSolicitud?.Tipo ?? default(TipoSolicitudEnvioPoliza)}{periodoSeleccionado.Month.ToString("0#")}CT.xml";

            PathFileName = Path.Combine(desktopFolder, fileName);
        }

        /// <summary>
        /// Accepts every state: returns true with an empty error.
        /// </summary>
        public bool isValid(out string error)
        {
            error = "";
            return true;
        }

        public ParametrosReportePolizas getParametros()
        {
            ParametrosReportePolizas parametros = new ParametrosReportePolizas();
            // Month is always two digits, e.g. 11 stays "11" and 3 becomes "03"; the year stays
            // numeric.
            parametros.Month = periodoSeleccionado.Month.ToString("0#");
            parametros.Year = periodoSeleccionado.Year;
            parametros.PathFileName = PathFileName;
            // Type and Clave both come from the selected item, so a type must be chosen before
            // this is called.
            parametros.TipoSolicitudEnvio = TipoSolicitud.Tipo;
            parametros.ClaveTipoSolicitudEnvio = TipoSolicitud.Clave;
            parametros.Tramite = Tramite;

            return parametros;
        }

        private ItemTipoSolicitudEnvioPoliza tipoSolicitud;
        public ItemTipoSolicitudEnvioPoliza TipoSolicitud
        {
            get { return tipoSolicitud; }
            set
            {
                tipoSolicitud = value;
                // The type is part of the file name, so the path is rebuilt.
                setPathSaveFile();
            }
        }

        public List<ItemTipoSolicitudEnvioPoliza> TiposSolicitud { get; set; }

        public string Tramite { get; set; }

        private string pathFileName;
        public string PathFileName
        {
            get { return pathFileName; }
            set
            {
                // Raises only on a real change, so rebuilding with an unchanged type sends no
                // notification.
                if (value != pathFileName)
                {
                    pathFileName = value;
                    notify("PathFileName");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void notify(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
