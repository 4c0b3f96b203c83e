/*
 * Holds the choices of a report dialog for the Cuentas or Balanza subsystem: a single detail
 * level, whether zero accounts are shown, the output file path and, for Balanza only, a balance
 * report type. The seven level flags act like radio buttons. Turning one on first clears all of
 * them through deseleccionar and then sets the chosen one, so at most one is true. The constructor
 * fixes the subsystem and format, derives a default desktop file path from them and fills the
 * balance report types.
 */
using Controller;
using JalmeNo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace JalmeNo.ViewModel
{
    public class VMSelectorNiveles : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        bool levelAll;
        bool level1;
        bool level2;
        bool level3;
        bool level4;
        bool level5;
        bool level6;

        bool mostrarCuentasEnCero;

        string fullPathFile;

        SubsistemaAplicacion subsistema;

        ItemTipoReporteBalanza tipoReporteBalanzaSeleccionado;

        bool tipoReporteBalanzaIsVisible;

        /// <summary>
        /// Order matters: TipoReporte and subsistema must be assigned before getFullPathFile reads
        /// them, and TiposReporteBalanza must exist before loadTiposReporteBalanza adds to it.
        /// LevelAll starts selected.
        /// </summary>
        public VMSelectorNiveles(TipoReporte tipoReporte, SubsistemaAplicacion subsistema)
        {
            TipoReporte = tipoReporte;
            this.subsistema = subsistema;
            TiposReporteBalanza = new ObservableCollection<ItemTipoReporteBalanza>();
            LevelAll = true;
            MostrarCuentasEnCero = true;

            FullPathFile = getFullPathFile();

            loadTiposReporteBalanza();
        }

        /// <summary>
        /// Picks the file name from the subsystem and the extension from the format. For example,
        /// Balanza with Pdf gives ReporteBalanza.pdf on the desktop, and Cuentas with Excel gives
        /// ReporteCuentas.xlsx.
        /// </summary>
        private string getFullPathFile()
        {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            string file = subsistema.Equals(SubsistemaAplicacion.Cuentas) ? "ReporteCuentas" : "ReporteBalanza";
            string extension = TipoReporte.Equals(TipoReporte.Excel) ? ".xlsx" : ".pdf";

            string filenameFormat = string.Format("{0}{1}", file, extension);
            return System.IO.Path.Combine(desktopPath, filenameFormat);
        }

        /// <summary>
        /// The list and its selector stay hidden and empty unless the subsystem is Balanza. For
        /// Balanza, the factory's types are added and the first is selected, or null if the factory
        /// returns none.
        /// </summary>
        private void loadTiposReporteBalanza()
        {
            TipoReporteBalanzaIsVisible = false;

            if (subsistema.Equals(SubsistemaAplicacion.Balanza))
            {
                List<ItemTipoReporteBalanza> list = FactoryTiposReporteBalanza.getTipos();

                list.ForEach(t => TiposReporteBalanza.Add(t));

                TipoReporteBalanzaSeleccionado = TiposReporteBalanza.FirstOrDefault();
                TipoReporteBalanzaIsVisible = true;
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the given name; the setters here call it only when the value
        /// actually changes.
        /// </summary>
        public void notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A setter called with false stores and notifies only when its flag was true, and it never
        /// calls back into deseleccionar, so this cannot recurse.
        /// </summary>
        private void deseleccionar()
        {
            LevelAll = false;
            Level1 = false;
            Level2 = false;
            Level3 = false;
            Level4 = false;
            Level5 = false;
            Level6 = false;
        }

        public bool LevelAll
        {
            get
            {
                return levelAll;
            }
            set
            {
                if (value != levelAll)
                {
                    if (value)
                    {
                        // This must run before the field is assigned, or deseleccionar would
                        // reset the value just chosen.
                        deseleccionar();
                    }

                    levelAll = value;
                    notify("LevelAll");
                }
            }
        }

        /// <summary>
        /// Same pattern as LevelAll: setting true clears every flag, then sets this one. For
        /// example, with LevelAll on, Level1 = true turns LevelAll off and notifies it, then turns
        /// Level1 on. Setting false just clears this flag, which can leave no level selected.
        /// </summary>
        public bool Level1
        {
            get
            {
                return level1;
            }
            set
            {
                if (value != level1)
                {
                    if (value)
                    {
                        deseleccionar();
                    }

                    level1 = value;
                    notify("Level1");
                }
            }
        }

        public bool Level2
        {
            get
            {
                return level2;
            }
            set
            {
                if (value != level2)
                {
                    if (value)
                    {
                        deseleccionar();
                    }

                    level2 = value;
                    notify("Level2");
                }
            }
        }

        public bool Level3
        {
            get
            {
                return level3;
            }
            set
            {
                if (value != level3)
                {
                    if (value)
                    {
                        deseleccionar();
                    }

                    level3 = value;
                    notify("Level3");
                }
            }
        }

        public bool Level4
        {
            get
            {
                return level4;
            }
            set
            {
                if (value != level4)
                {
                    if (value)
                    {
                        deseleccionar();
                    }

                    level4 = value;
                    notify("Level4");
                }
            }
        }

        public bool Level5
        {
            get
            {
                return level5;
            }
            set
            {
                if (value != level5)
                {
                    if (value)
                    {
                        deseleccionar();
                    }

                    level5 = value;
                    notify("Level5");
                }
            }
        }

        public bool Level6
        {
            get
            {
                return level6;
            }
            set
            {
                if (value != level6)
                {
                    if (value)
                    {
                        deseleccionar();
                    }

                    level6 = value;
                    notify("Level6");
                }
            }
        }

        public bool MostrarCuentasEnCero
        {
            get
            {
                return mostrarCuentasEnCero;
            }
            set
            {
                if (value != mostrarCuentasEnCero)
                {
                    mostrarCuentasEnCero = value;
                }
            }
        }

        /// <summary>
        /// Success is never set in this class, so it stays false unless the caller assigns it.
        /// </summary>
        public bool Success { get; set; }
        public TipoReporte TipoReporte { get; set; }

        public bool TipoReporteBalanzaIsVisible
        {
            get
            {
                return tipoReporteBalanzaIsVisible;
            }
            set
            {
                if (tipoReporteBalanzaIsVisible != value)
                {
                    tipoReporteBalanzaIsVisible = value;
                    notify("TipoReporteBalanzaIsVisible");
                }
            }
        }

        public DateTime FechaReporte { get; set; }


        public ObservableCollection<ItemTipoReporteBalanza> TiposReporteBalanza
        {
            get; set;
        }

        /// <summary>
        /// Holds the selected balance report type; it stays null for subsystems other than Balanza
        /// because loadTiposReporteBalanza never assigns it then.
        /// </summary>
        public ItemTipoReporteBalanza TipoReporteBalanzaSeleccionado
        {
            get
            {
                return tipoReporteBalanzaSeleccionado;
            }
            set
            {
                if (value != tipoReporteBalanzaSeleccionado)
                {
                    tipoReporteBalanzaSeleccionado = value;
                    notify("TipoReporteBalanzaSeleccionado");
                }
            }
        }

        /// <summary>
        /// Starts as the desktop path from getFullPathFile; the setter accepts any string, so the
        /// bound view can replace it.
        /// </summary>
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
