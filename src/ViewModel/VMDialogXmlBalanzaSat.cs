/*
 * Backs a dialog that gathers a month, a send type and a modification date for a Balanza XML
 * export, and proposes a Desktop file path for it. Both lists come from the CatalogosController
 * singleton. Selecting a month or a send type rebuilds PathFileName. The caller is expected to
 * check isValid before reading getParametros. The year comes only from the date given to the
 * constructor.
 */
using Controller;
using JalmeNo.Model;
using Model.Entities;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace JalmeNo.ViewModel
{
    public class VMDialogXmlBalanzaSat : INotifyPropertyChanged
    {
        #region Properties
        private readonly CatalogosController controller;

        public DateTime FechaInicio { get; set; }

        public DateTime FechaFin { get; set; }

        public ObservableCollection<PeriodoMonth> PeriodosMonth { get; set; }

        private PeriodoMonth periodoMonthSeleccionado;
        public PeriodoMonth PeriodoMonthSeleccionado
        {
            get { return periodoMonthSeleccionado; }
            set
            {
                if (!(periodoMonthSeleccionado == value))
                {
                    periodoMonthSeleccionado = value;
                    notify("PeriodoMonthSeleccionado");
                    setPathSaveFile();
                }
            }
        }

        public ObservableCollection<ItemEnvioBalanzaSat> TiposEnvio { get; set; }

        private ItemEnvioBalanzaSat tipoEnvioSeleccionado;
        public ItemEnvioBalanzaSat TipoEnvioSeleccionado
        {
            get { return tipoEnvioSeleccionado; }
            set
            {
                if (!(tipoEnvioSeleccionado == value))
                {
                    this.tipoEnvioSeleccionado = value;
                    this.notify("TipoEnvioSeleccionado");
                    // Only the code "N" hides the modification date; every other code shows it.
                    this.FechaModificacionIsVisible = !tipoEnvioSeleccionado.Codigo.Equals("N");
                    // The type code is part of the file name too.
                    setPathSaveFile();
                }
            }
        }

        /// <summary>
        /// Set once from the constructor's date. It raises no notification, and changing it later
        /// does not rebuild PathFileName.
        /// </summary>
        public int YearSeleccionado { get; set; }

        public DateTime FechaModificacion { get; set; }

        private bool fechaModificacionIsVisible;
        public bool FechaModificacionIsVisible
        {
            get { return fechaModificacionIsVisible; }
            set
            {
                if (!(fechaModificacionIsVisible == value))
                {
                    this.fechaModificacionIsVisible = value;
                    notify("FechaModificacionIsVisible");
                }
            }
        }

        private string pathFileName;
        public string PathFileName
        {
            get { return pathFileName; }
            set
            {
                if (value != pathFileName)
                {
                    pathFileName = value;
                    notify("PathFileName");
                }
            }
        }
        #endregion

        #region Constructor e Initialize Lists.
        /// <summary>
        /// YearSeleccionado must be set before init, because the selection setters fired there
        /// build the path from it. The later setPathSaveFile call covers empty catalogs, where no
        /// setter runs and PathFileName would otherwise stay null.
        /// </summary>
        public VMDialogXmlBalanzaSat(DateTime from)
        {
            controller = CatalogosController.getInstance();
            this.TiposEnvio = new ObservableCollection<ItemEnvioBalanzaSat>();
            this.PeriodosMonth = new ObservableCollection<PeriodoMonth>();
            this.YearSeleccionado = from.Year;
            this.FechaModificacion = from;

            init();
            setPathSaveFile();
        }

        private void init()
        {
            var periodos = controller.getMonths().ToList();
            var tiposEnvio = controller.getTiposEnvioBalanza().ToList();

            this.PeriodosMonth.Clear();
            this.TiposEnvio.Clear();

            periodos.ForEach(m => PeriodosMonth.Add(m));
            tiposEnvio.ForEach(m => TiposEnvio.Add(m));

            // The first entry of each catalog becomes its default selection.
            if (periodos.Count > 0)
            {
                this.PeriodoMonthSeleccionado = PeriodosMonth.FirstOrDefault();
            }

            if (tiposEnvio.Count > 0)
            {
                this.TipoEnvioSeleccionado = TiposEnvio.FirstOrDefault();
            }
        }
        #endregion

        #region Set local save files
        /// <summary>
        /// Dereferences Session.EmpresaSeleccionada, so a company must be selected before the
        /// dialog is built. The name is RFC, year, month number, the letter B, the send-type code
        /// and ".xml". With month "05" and code "N" it ends in "05BN.xml". A missing selection adds
        /// an empty segment.
        /// </summary>
        private void setPathSaveFile()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string rfc = Session.EmpresaSeleccionada.Rfc;
            string nombreArchivo = String.Format("{0}{1}{2}B{3}.xml", rfc, this.YearSeleccionado, this.PeriodoMonthSeleccionado?.NumberMes, this.TipoEnvioSeleccionado?.Codigo);

            PathFileName = Path.Combine(desktop, nombreArchivo);
        }
        #endregion

        /// <summary>
        /// Fails only when the selected month's Valor is "Periodo"; a null selection passes.
        /// </summary>
        public bool isValid(out string error)
        {
            bool isValid = true;
            error = "";

            if (PeriodoMonthSeleccionado?.Valor.Equals("Periodo") ?? false)
            {
                error = "Seleccione un periodo para realizar la acción.";
                isValid = false;
            }

            return isValid;
        }

        #region Notifier when property is changed.
        public event PropertyChangedEventHandler PropertyChanged;
        public void notify(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Send back the information define by the user.
        /// <summary>
        /// From is day 1 of the selected month in YearSeleccionado, so NumberMes "03" gives month
        /// 3. The send type, modification date and path are passed on as they stand.
        /// </summary>
        public ParametrosReporteBalanza getParametros()
        {
            int numberMonth = 1;
            int.TryParse(PeriodoMonthSeleccionado.NumberMes, out numberMonth);

            ParametrosReporteBalanza parametros = new ParametrosReporteBalanza();
            parametros.From = new DateTime(YearSeleccionado, numberMonth, 1);
            parametros.TipoEnvio = this.TipoEnvioSeleccionado;
            parametros.FechaModificacion = this.FechaModificacion;
            parametros.PathFileName = this.PathFileName;
            return parametros;
        }
        #endregion
    }
}
