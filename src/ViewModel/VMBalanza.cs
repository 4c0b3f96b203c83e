/*
 * Backs the trial balance screen: it loads the ledger balance for the month of Fecha, shows its
 * rows and totals, and builds PDF or Excel reports from them. consultarBalanza checks on the
 * calling thread whether a balance already exists and may ask the user through
 * QuestionToUserReplaceBalanza. It then loads the rows and computes the totals on a worker task,
 * and fills the bound collection back on the UI thread. Both report commands open a level selector
 * dialog; when it closes, generarReporteXls builds a filtered parameter set, builds the report on
 * a worker task and opens the resulting file.
 */
using JalmeNo.Model;
using Model.Entities;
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
    public class VMBalanza : INotifyPropertyChanged
    {
        private ICommand cargarBalanzaCommand;
        private Controller.BalanzaController controller;
        private DateTime fecha;
        private bool isLoading;
        private ICommand buildReportePdfCommand;
        private ICommand buildReporteExcelCommand;
        private string totalSaldoInicial;
        private string totalDebito;
        private string totalSaldoFinal;
        private string totalCredito;

        /// <summary>
        /// Asked only when a balance for the period already exists; returning true makes the load
        /// replace it, while a null delegate or false loads without replacing.
        /// </summary>
        public Func<bool> QuestionToUserReplaceBalanza { get; set; }
        public ICommand ConsultarBalanzaCommand
        {
            // Created once on first read; CommandHandler gets the run delegate and a can-run
            // delegate that reads CanExecuteConsultarBalanza when it is asked.
            get { return cargarBalanzaCommand ?? (cargarBalanzaCommand = new CommandHandler(() => consultarBalanza(), () => CanExecuteConsultarBalanza)); }
        }

        public bool CanExecuteConsultarBalanza { get; set; }
        public DateTime Fecha
        {
            get { return fecha; }
            // Hands the field by reference to MutateVerbose together with a callback that raises
            // PropertyChanged for this instance; the other bindable setters work the same way.
            set { this.MutateVerbose(ref fecha, value, RaisePropertyChanged()); }
        }

        public ObservableCollection<RegistroBalanza> Balanza { get; set; }

        public bool IsLoading
        {
            get { return isLoading; }
            set { this.MutateVerbose(ref isLoading, value, RaisePropertyChanged()); }
        }

        public ICommand BuildReportePdfCommand
        {
            get { return buildReportePdfCommand ?? (buildReportePdfCommand = new CommandHandler(() => buildReportePdf(), () => true)); }
        }

        public ICommand BuildReporteExcelCommand
        {
            get { return buildReporteExcelCommand ?? (buildReporteExcelCommand = new CommandHandler(() => buildReporteExcel(), () => true)); }
        }

        public string TotalSaldoInicial
        {
            get { return totalSaldoInicial; }
            set { this.MutateVerbose(ref totalSaldoInicial, value, RaisePropertyChanged()); }
        }

        public string TotalDebito
        {
            get { return totalDebito; }
            set { this.MutateVerbose(ref totalDebito, value, RaisePropertyChanged()); }
        }

        public string TotalSaldoFinal
        {
            get { return totalSaldoFinal; }
            set { this.MutateVerbose(ref totalSaldoFinal, value, RaisePropertyChanged()); }
        }

        public string TotalCredito
        {
            get { return totalCredito; }
            set { this.MutateVerbose(ref totalCredito, value, RaisePropertyChanged()); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public VMBalanza()
        {
            CanExecuteConsultarBalanza = true;
            controller = Controller.BalanzaController.getInstance();
            // Assigns the field, not Fecha, so no PropertyChanged is raised during construction;
            // the first query uses today's date.
            fecha = DateTime.Today;
            this.Balanza = new ObservableCollection<RegistroBalanza>();
        }

        private Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return args => PropertyChanged?.Invoke(this, args);
        }
        public bool generarReporteXml(ParametrosReporteBalanza parametros)
        {
            // ToList copies the current rows, so the report gets a snapshot of what is shown; the
            // controller's bool result is passed straight back.
            parametros.Balanza = this.Balanza.ToList();
            return controller.printReportXml(parametros);
        }

        public void buildReportePdf()
        {
            var selectorNiveles = new Dialogs.SelectorNiveles(TipoReporte.Pdf, 
                SubsistemaAplicacion.Balanza);
            // The close handler runs whether the dialog was accepted or not, and generarReporteXls
            // checks the selector's Success flag first; PDF and Excel differ only in the
            // TipoReporte given to the selector.
            MaterialDesignThemes.Wpf.DialogHost.Show(selectorNiveles, 
                (s, args)=> 
                {
                    generarReporteXls(selectorNiveles.ViewModel);
                });
        }

        public void buildReporteExcel()
        {
            var selectorNiveles = new Dialogs.SelectorNiveles(TipoReporte.Excel, 
                SubsistemaAplicacion.Balanza);
            MaterialDesignThemes.Wpf.DialogHost.Show(selectorNiveles,
                (s, args) =>
                {
                    generarReporteXls(selectorNiveles.ViewModel);
                });
        }

        private void generarReporteXls(VMSelectorNiveles vmSelectorNiveles)
        {
            if (vmSelectorNiveles.Success)
            {  
                // Captured on the calling thread so the continuation runs there;
                // FromCurrentSynchronizationContext throws InvalidOperationException when the
                // caller has no synchronization context.
                TaskScheduler _uiContext = TaskScheduler.FromCurrentSynchronizationContext();
                var parameters = getParametersFrom(vmSelectorNiveles);
                var isBuild = false;
                Task.Run(() =>
                {
                    IsLoading = true;
                    // The worker waits three seconds before the controller builds the report.
                    Thread.Sleep(TimeSpan.FromSeconds(3));
                    isBuild = controller.buildReport(parameters);
                }).ContinueWith(t =>
                {
                    IsLoading = false;
                    // isBuild is written by the worker and read here after it ends; a false
                    // result, or an exception thrown before the assignment, leaves it false and
                    // shows the warning.
                    if (t.IsCompleted && isBuild)
                    {
                        // Opens the written file by handing the path chosen in the selector to
                        // Process.Start.
                        Process.Start(parameters.PathFileName);
                    }
                    else
                    {
                        MessageBox.Show("Error al generar reporte", "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }, _uiContext);
            }
        }

        private ParametrosReporteBalanza getParametersFrom(VMSelectorNiveles vmSelectorNiveles)
        {
            ParametrosReporteBalanza parameters = new ParametrosReporteBalanza();
            // The last checked flag wins, so lv is the highest selected level. With Level2 and
            // Level4 both checked, lv is 4; with none checked it stays 0, which, when LevelAll is
            // off, keeps no row whose Level is 1 or more.
            int lv = 0;
            if (vmSelectorNiveles.Level1) { lv = 1; }
            if (vmSelectorNiveles.Level2) { lv = 2; }
            if (vmSelectorNiveles.Level3) { lv = 3; }
            if (vmSelectorNiveles.Level4) { lv = 4; }
            if (vmSelectorNiveles.Level5) { lv = 5; }
            if (vmSelectorNiveles.Level6) { lv = 6; }
            parameters.From = global::Model.Helpers.MyHelpers.startMonth(Fecha);
            parameters.To = global::Model.Helpers.MyHelpers.endMonth(Fecha);
            parameters.MostrarCuentasEnCero = vmSelectorNiveles.MostrarCuentasEnCero;
            // True only when the selected report type is BalanzaComprobacion.
            parameters.IsTipoReporteBalanza = vmSelectorNiveles.TipoReporteBalanzaSeleccionado.TipoReporte.Equals(TipoReporteBalanza.BalanzaComprobacion);
            // int.Parse needs each row's Level to be integer text; a row with Level "3" is kept
            // when lv is 3 or more.
            parameters.Balanza = vmSelectorNiveles.LevelAll ? Balanza.ToList() : Balanza.Where(b => int.Parse(b.Level) <= lv).ToList();
            parameters.PathFileName = vmSelectorNiveles.FullPathFile;
            return parameters;
        }

        public void consultarBalanza()
        {
            ParametrosBusqueda parametros = new ParametrosBusqueda();
            TaskScheduler _uiContext = TaskScheduler.FromCurrentSynchronizationContext();
            var balanza = new List<RegistroBalanza>();
            var updateBalanza = false;
            var existeBalanza = false;
            
            parametros.From = global::Model.Helpers.MyHelpers.startMonth(Fecha);
            parametros.To = global::Model.Helpers.MyHelpers.endMonth(Fecha);
            // With no selected company the search uses an empty RFC.
            parametros.Rfc = Controller.Session.EmpresaSeleccionada?.Rfc ?? "";
            // Runs synchronously on the calling thread, before IsLoading is raised and before the
            // user is asked.
            existeBalanza = controller.existBalanza(parametros);
            IsLoading = true;
            if (existeBalanza)
            {
                var isAnswerOk = QuestionToUserReplaceBalanza?.Invoke() ?? false;
                if (isAnswerOk)
                {
                    updateBalanza = true;
                }
            }
            // balanza starts as an empty list, so if loadBalanza throws, the continuation clears
            // the grid and leaves it empty; if only setTotales throws, the loaded rows are still
            // shown.
            Task.Run(() =>
            {
                balanza = controller.loadBalanza(parametros, updateBalanza);
                setTotales(balanza);
            }).ContinueWith(t =>
            {
                IsLoading = false;
                // Runs on the captured UI context because the bound ObservableCollection is
                // changed here.
                this.Balanza.Clear();
                balanza.ForEach(b => this.Balanza.Add(b));
                // A fault in the load or in the totals is shown to the user.
                if (t.IsFaulted)
                    MessageBox.Show(t.Exception.InnerException.Message, "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
            }, _uiContext);
        }

        private void setTotales(List<RegistroBalanza> balanza)
        {
            // Opening and closing balances sum only level 1 rows with Naturaleza A or B, while
            // debits and credits sum every level 1 row.
            var balanzaCapitulos = balanza.Where(b =>
                    b.Level.Equals("1") &&
                    (b.Naturaleza.Equals("A") || b.Naturaleza.Equals("B"))).ToList();
            var balanzaTotales = balanza.Where(b => b.Level.Equals("1")).ToList();
            // The format groups digits and keeps one to three decimals: 1234.5 becomes $1,234.5
            // and 1234.5678 becomes $1,234.568, with separators taken from the current culture.
            TotalSaldoInicial = balanzaCapitulos.Sum(b => convertDecimal(b.Inicial, 0)).ToString("$###,###,###,###0.0##");
            TotalSaldoFinal = balanzaCapitulos.Sum(b => convertDecimal(b.Final, 0)).ToString("$###,###,###,###0.0##");
            TotalDebito = balanzaTotales.Sum(b => convertDecimal(b.Debito, 0)).ToString("$###,###,###,###0.0##");
            TotalCredito = balanzaTotales.Sum(b => convertDecimal(b.Credito, 0)).ToString("$###,###,###,###0.0##");
        }

        private decimal convertDecimal(string valor, decimal defaultValue)
        {
            // When the text does not parse, TryParse sets the out value to zero, so null or
            // unreadable text adds 0 to a total.
            decimal.TryParse(valor, out defaultValue);
            return defaultValue;
        }
    }
}
