/*
 * Backs the entries screen: the user picks a date and an entry type, runs a query that fills
 * Polizas, and can export the loaded rows as a PDF or Excel report or ask the view to show the
 * CFDI screens. Queries and report builds run on a worker task. Each finishes in a continuation
 * scheduled on the synchronization context captured when the work started, and that is where the
 * grid and message boxes are touched. IsLoading is set to true while each job runs and back to
 * false in its continuation. PolizaController supplies the entry types, the query results and the
 * report output.
 */
using Controller;
using JalmeNo.Dialogs;
using JalmeNo.Model;
using MaterialDesignThemes.Wpf;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace JalmeNo.ViewModel
{
    public class VMPolizas : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        PolizaController controller;
        DateTime fecha;
        bool isLoading;

        ICommand cargarPolizasCommand,
                 cargarCfdisCommand,
                 relacionarCfdiCommand,
                 buildReportePdfCommand,
                 buildReporteExcelCommand;

        ItemTipoPoliza itemTipoPoliza;


        /// <summary>
        /// Sets defaults for the first query: Fecha is today and the first entry type from the
        /// controller is selected, or null when getPolizas returns none.
        /// </summary>
        public VMPolizas()
        {
            CanExecuteConsultarPolizas = true;

            controller = PolizaController.getInstance();
            fecha = DateTime.Today;

            ItemsTiposPoliza = controller.getPolizas().ToList();
            ItemTipoPoliza = ItemsTiposPoliza.FirstOrDefault();

            Polizas = new ObservableCollection<RegistroPoliza>();
        }

        /// <summary>
        /// Builds the callback handed to MutateVerbose, so property changes are raised with this
        /// view model as sender.
        /// </summary>
        private Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return args => PropertyChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Hooks the view assigns to open other screens; when one is null, its command does
        /// nothing.
        /// </summary>
        public Action DisplayViewCargarCfdi { get; set; }
        public Action<RegistroPoliza> DisplayViewRelacionarCfdi { get; set; }


        public ICommand ConsultarPolizasCommand
        {
            get
            {
                // The command is created once and then reused.
                return cargarPolizasCommand ?? (cargarPolizasCommand = new CommandHandler(() => consultarPolizas(), () => CanExecuteConsultarPolizas));
            }
        }

        public ICommand CargarCfdisCommand
        {
            get
            {
                return cargarCfdisCommand ?? (cargarCfdisCommand = new CommandHandler(() => cargarCfdis(), () => true));
            }

        }

        public ICommand RelacionarCfdiCommand
        {
            get
            {
                return relacionarCfdiCommand ?? (relacionarCfdiCommand = new CommandHandler(() => relacionarCfdi(), () => true));
            }

        }

        public ICommand BuildReportePdfCommand
        {
            get
            {
                return buildReportePdfCommand ?? (buildReportePdfCommand = new CommandHandler(() => buildReportePdf(), () => true));
            }

        }

        public ICommand BuildReporteExcelCommand
        {
            get
            {
                return buildReporteExcelCommand ?? (buildReporteExcelCommand = new CommandHandler(() => buildReporteExcel(), () => true));
            }

        }

        /// <summary>
        /// Read by the query command's can-execute lambda each time it is checked; the constructor
        /// sets it to true, and the other commands always return true.
        /// </summary>
        public bool CanExecuteConsultarPolizas
        {
            get;
            set;
        }

        public DateTime Fecha
        {
            get { return fecha; }
            set
            {
                this.MutateVerbose(ref fecha, value, RaisePropertyChanged(), "Fecha");
            }
        }

        public ObservableCollection<RegistroPoliza> Polizas
        {
            get;
            set;
        }

        public RegistroPoliza PolizaSeleccionada
        {
            get;
            set;
        }

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                this.MutateVerbose(ref isLoading, value, RaisePropertyChanged(), "IsLoading");
            }
        }

        public List<ItemTipoPoliza> ItemsTiposPoliza
        {
            get;
            set;
        }

        public ItemTipoPoliza ItemTipoPoliza
        {
            get
            {
                return itemTipoPoliza;
            }
            set
            {
                this.MutateVerbose(ref itemTipoPoliza, value, RaisePropertyChanged(), "ItemTipoPoliza");
            }
        }

        /// <summary>
        /// Overwrites parametros.Polizas with a copy of the rows now loaded and returns the
        /// controller's result for the XML report.
        /// </summary>
        public bool generarReporteXml(ParametrosReportePolizas parametros)
        {
            parametros.Polizas = this.Polizas.ToList();

            return controller.printReportXml(parametros);
        }

        /// <summary>
        /// Both export commands open the same selector dialog, differing only in the format passed
        /// to it, and hand its view model to generarReporteXls once the dialog closes.
        /// </summary>
        public void buildReportePdf()
        {
            var selectorNiveles = new Dialogs.SelectorTipoReportePolizas(TipoReporte.Pdf);

            DialogHost.Show(selectorNiveles, (s, args) =>
            {
                generarReporteXls(selectorNiveles.ViewModel);
            });
        }

        public void buildReporteExcel()
        {
            var selectorNiveles = new Dialogs.SelectorTipoReportePolizas(TipoReporte.Excel);

            DialogHost.Show(selectorNiveles, (s, args) =>
            {
                generarReporteXls(selectorNiveles.ViewModel);
            });
        }

        /// <summary>
        /// Runs only when the dialog view model exists and reports Success. The build runs on a
        /// worker task after a three-second wait. isBuild is captured by both lambdas and stays
        /// false if buildReport returns false or throws, so either case ends in the warning box.
        /// </summary>
        private void generarReporteXls(VMSelectorTipoReportePoliza vmSelectorNiveles)
        {
            if (vmSelectorNiveles != null ? vmSelectorNiveles.Success : false)
            {
                // Captured here, on the calling thread, so the continuation can open the file and
                // show message boxes there.
                TaskScheduler taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
                ParametrosReportePolizas parameters = getParametersFrom(vmSelectorNiveles);
                bool isBuild = false;

                Task.Run(() =>
                {
                    IsLoading = true;
                    Thread.Sleep(TimeSpan.FromSeconds(3));

                    isBuild = controller.buildReport(parameters);
                }).ContinueWith(t =>
                {
                    IsLoading = false;

                    if (t.IsCompleted && isBuild)
                    {
                        // Opens the finished file through Process.Start using the path chosen in
                        // the dialog.
                        Process.Start(parameters.PathFileName);
                    }
                    else
                    {
                        MessageBox.Show("Error al generar reporte", "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }, taskScheduler);
            }
        }

        /// <summary>
        /// The rows are copied with ToList, so clearing or refilling Polizas during the build does
        /// not change the report input.
        /// </summary>
        private ParametrosReportePolizas getParametersFrom(VMSelectorTipoReportePoliza vmSelectorTipoReportePoliza)
        {
            ParametrosReportePolizas parametros = new ParametrosReportePolizas();

            parametros.TipoReportePoliza = vmSelectorTipoReportePoliza.TipoReportePolizaSeleccionado.TipoReporte;
            parametros.Polizas = this.Polizas.ToList();
            parametros.PathFileName = vmSelectorTipoReportePoliza.FullPathFile;

            return parametros;
        }

        /// <summary>
        /// Clears the grid at once, then queries on a worker task the range that
        /// MyHelpers.startMonth and endMonth give for Fecha, filtered by the selected entry type.
        /// </summary>
        private void consultarPolizas()
        {
            TaskScheduler taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            IsLoading = true;

            List<RegistroPoliza> registros = new List<RegistroPoliza>();
            Polizas.Clear();

            Task.Run(() =>
            {
                DateTime startDate = MyHelpers.startMonth(Fecha);
                DateTime endDate = MyHelpers.endMonth(Fecha);

                registros = controller.getBy(startDate, endDate, itemTipoPoliza.TipoPoliza).ToList();

            }).ContinueWith(t =>
            {
                // Rows are added here, not in the worker, so the bound collection changes only on
                // the captured context; on a fault registros is still the empty list and nothing
                // is added.
                registros.ForEach(r => Polizas.Add(r));

                // The continuation has no condition, so IsLoading is reset whether the query
                // succeeded or faulted.
                IsLoading = false;
                // A failed query leaves the grid empty and says why.
                if (t.IsFaulted)
                    MessageBox.Show(t.Exception.InnerException.Message, "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
            }, taskScheduler);
        }

        private void cargarCfdis()
        {
            DisplayViewCargarCfdi?.Invoke();
        }

        private void relacionarCfdi()
        {
            // PolizaSeleccionada is passed as is, so it is null when no row is selected.
            DisplayViewRelacionarCfdi?.Invoke(PolizaSeleccionada);
        }

    }
}
