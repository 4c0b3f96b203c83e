/*
 * Backs a dialog that picks a month and a year for an accounts XML file and proposes a Desktop
 * path for it. Both catalogs come from the CatalogosController singleton, and each selection
 * change rebuilds PathFileName. After the caller checks isValid, getParametros returns month, year
 * and path as ParametrosReporteCuentas.
 */
using Controller;
using Model.Entities;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace JalmeNo.ViewModel
{
    public class VMDialogXmlCuentasSat : INotifyPropertyChanged
    {
        #region Properties
        private readonly CatalogosController controller;

        public DateTime FechaInicio { get; set; }

        public DateTime FechaFin { get; set; }

        public ObservableCollection<PeriodoMonth> PeriodosMonth { get; set; }

        public ObservableCollection<PeriodoYear> PeriodosYear { get; set; }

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

        private PeriodoYear periodoYearSeleccionado;
        public PeriodoYear PeriodoYearSeleccionado
        {
            get { return periodoYearSeleccionado; }
            set
            {
                if (!(periodoYearSeleccionado == value))
                {
                    periodoYearSeleccionado = value;
                    notify("PeriodoYearSeleccionado");
                    setPathSaveFile();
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
        /// setPathSaveFile runs again after init, so the path exists even when both catalogs are
        /// empty and no setter fired.
        /// </summary>
        public VMDialogXmlCuentasSat()
        {
            controller = CatalogosController.getInstance();
            this.PeriodosMonth = new ObservableCollection<PeriodoMonth>();
            this.PeriodosYear = new ObservableCollection<PeriodoYear>();

            init();
            setPathSaveFile();
        }

        private void init()
        {
            var periodosMonth = controller.getMonths().ToList();
            var periodosYear = controller.getYears().ToList();

            this.PeriodosMonth.Clear();
            this.PeriodosYear.Clear();

            periodosMonth.ForEach(m => PeriodosMonth.Add(m));
            periodosYear.ForEach(y => PeriodosYear.Add(y));

            if(periodosMonth.Count > 0)
            {
                this.PeriodoMonthSeleccionado = PeriodosMonth.FirstOrDefault();
            }

            // Unlike the month, which takes the first entry, the year defaults to the last entry
            // in catalog order.
            if(periodosYear.Count > 0)
            {
                this.PeriodoYearSeleccionado = PeriodosYear.LastOrDefault();
            }
        }
        #endregion

        #region Set local save files
        /// <summary>
        /// Needs a selected company in Session. The name is RFC, the year's Valor, the month number
        /// and "CT.xml"; with month "07" it ends in "07CT.xml".
        /// </summary>
        private void setPathSaveFile()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string rfc = Session.EmpresaSeleccionada.Rfc;
            string nombreArchivo = String.Format("{0}{1}{2}CT.xml", rfc, this.PeriodoYearSeleccionado?.Valor, this.PeriodoMonthSeleccionado?.NumberMes);

            PathFileName = Path.Combine(desktop, nombreArchivo);
        }
        #endregion

        /// <summary>
        /// Only a month whose Valor is "Periodo" fails; a missing selection passes.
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
        /// Month and Year are copied as the catalog strings without parsing, so both selections
        /// must be set.
        /// </summary>
        public ParametrosReporteCuentas getParametros()
        {
            ParametrosReporteCuentas parametros = new ParametrosReporteCuentas();
            parametros.Month = PeriodoMonthSeleccionado.NumberMes;
            parametros.Year = PeriodoYearSeleccionado.Valor;
            parametros.PathFileName = this.PathFileName;
            return parametros;
        }
        #endregion
    }
}
