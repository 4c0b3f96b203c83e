/*
 * Holds the grouped account list shown in the accounts view and launches its reports. loadCuentas
 * fetches accounts from the CuentasController singleton on a worker task and sorts them by
 * AccountNumber. It keeps them in cacheCuentasAgrupadas and publishes them as CuentasAgrupadas on
 * the UI context. Text in TxtSearchAccount filters the cache back into CuentasAgrupadas. The PDF
 * and Excel commands open a level selector dialog, and its choices become ParametrosReporteCuentas
 * for controller.buildReport, built from CuentasAgrupadas, so a report covers what the search
 * currently shows.
 */
using Controller;
using JalmeNo.Dialogs;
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
    public class VMCuentas : INotifyPropertyChanged
    {
        #region Propiedades
        private readonly CuentasController controller;
        /// <summary>
        /// Full sorted result of the last load. Searches read from it and write into
        /// CuentasAgrupadas, so it must stay unfiltered.
        /// </summary>
        private List<CuentaAgrupada> cacheCuentasAgrupadas;
        #endregion

        #region Constructor e Initialize Lists.
        public VMCuentas()
        {
            controller = CuentasController.getInstance();
            this.CuentasAgrupadas = new System.Collections.ObjectModel.ObservableCollection<CuentaAgrupada>();
            loadCuentas();
        }

        public void loadCuentas()
        {
            CuentasAgrupadas.Clear();

            // Captured so the continuation runs on the caller's context.
            // FromCurrentSynchronizationContext throws if loadCuentas is called from a thread that
            // has no synchronization context.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            // The cache is cleared up front, so filtering before the load finishes finds nothing.
            cacheCuentasAgrupadas = null;
            // Filled on the worker task while nothing is bound to it, then assigned whole, so the
            // worker never adds to the bound collection.
            var newCuentasAgrupadas = new System.Collections.ObjectModel.ObservableCollection<CuentaAgrupada>();

            IsLoading = true;
            Task.Run(() =>
            {
                Thread.Sleep(TimeSpan.FromSeconds(1));
                cacheCuentasAgrupadas = controller.getCuentasAgrupadasBy().OrderBy(c => c.AccountNumber).ToList();
                cacheCuentasAgrupadas.ForEach(c => newCuentasAgrupadas.Add(c));
            })
            .ContinueWith(t =>
            {
                // Runs on the captured context whether or not the task faulted, so IsLoading is
                // reset after every load.
                CuentasAgrupadas = newCuentasAgrupadas;
                IsLoading = false;
                // A failed load leaves the list empty and says why.
                if (t.IsFaulted)
                    MessageBox.Show(t.Exception.InnerException.Message, "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
            }, scheduler);
        }
        #endregion

        #region Events Control
        /// <summary>
        /// Returns controller.printReportXml's success flag unchanged and touches no state here.
        /// </summary>
        public bool generarReporteXml(ParametrosReporteCuentas parametros)
        {
            return controller.printReportXml(parametros);
        }

        /// <summary>
        /// Opens the selector in PDF mode. When the dialog closes, the same generarReporteXls path
        /// used by the Excel command builds the report from the chosen levels.
        /// </summary>
        public void buildReportePdf()
        {
            SelectorNiveles selectorNiveles = new SelectorNiveles(TipoReporte.Pdf, SubsistemaAplicacion.Cuentas);

            MaterialDesignThemes.Wpf.DialogHost.Show(selectorNiveles, (object s, MaterialDesignThemes.Wpf.DialogClosingEventArgs args) =>
            {
                this.generarReporteXls(selectorNiveles.ViewModel);
            });
        }

        public void buildReporteExcel()
        {
            SelectorNiveles selectorNiveles = new SelectorNiveles(TipoReporte.Excel, SubsistemaAplicacion.Cuentas);

            MaterialDesignThemes.Wpf.DialogHost.Show(selectorNiveles, (object s, MaterialDesignThemes.Wpf.DialogClosingEventArgs args) =>
            {
                this.generarReporteXls(selectorNiveles.ViewModel);
            });
        }

        /// <summary>
        /// Does nothing unless the selector reports Success. Parameters are built before the task
        /// starts, so the account list is read on the calling thread. buildReport then runs on a
        /// worker, and the continuation opens the produced file through Process.Start.
        /// </summary>
        private void generarReporteXls(VMSelectorNiveles vmSelectorNiveles)
        {
            if (vmSelectorNiveles.Success)
            {
                var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
                ParametrosReporteCuentas parameters = this.getParametersFrom(vmSelectorNiveles);

                bool isBuild = false;
                Task.Run(() =>
                {
                    IsLoading = true;
                    Thread.Sleep(TimeSpan.FromSeconds(3));
                    isBuild = controller.buildReport(parameters);
                })
                    .ContinueWith(t =>
                    {
                        IsLoading = false;
                        // If buildReport throws, isBuild keeps its false value, so a failed build
                        // and a faulted build both end in the warning box.
                        if (t.IsCompleted && isBuild)
                        {
                            Process.Start(parameters.PathFileName);
                        }
                        else
                        {
                            MessageBox.Show("Error al generar reporte", "Galteto", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }, scheduler);
            }
        }
        #endregion

        #region SearchByFilters
        /// <summary>
        /// The returned delegate reads PropertyChanged when it runs, so handlers subscribed after
        /// the setter began still receive the event.
        /// </summary>
        private System.Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return delegate (PropertyChangedEventArgs args)
            {
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, args);
                }
            };
        }

        /// <summary>
        /// Empty text restores the whole cache, and one or two characters leave the current list as
        /// it is. Three or more keep accounts whose FullName or AccountSat contains the text,
        /// compared in lower case: "caj" matches a FullName of "Caja General".
        /// </summary>
        private void filterCuentas(string txtToFilter)
        {
            if (txtToFilter.Length == 0)
            {
                refreshCuentas(cacheCuentasAgrupadas);
            }

            if (txtToFilter.Length >= 3)
            {
                var cuentasFiltradas = cacheCuentasAgrupadas?.Where(c => c.FullName.ToLower().Contains(txtToFilter.ToLower()) || c.AccountSat.ToLower().Contains(txtToFilter.ToLower()));
                this.refreshCuentas(cuentasFiltradas?.ToList());
            }
        }

        /// <summary>
        /// Refills the bound collection in place. A null list, such as a search during a load,
        /// leaves it empty.
        /// </summary>
        private void refreshCuentas(List<CuentaAgrupada> cuentas)
        {
            this.CuentasAgrupadas.Clear();
            cuentas?.ForEach(c => this.CuentasAgrupadas.Add(c));
        }
        #endregion

        #region Get results from dialog select levels.
        /// <summary>
        /// Later checks overwrite earlier ones, so lv ends as the highest checked level. With
        /// Level2 and Level4 set, lv is 4 and accounts at levels "1" to "4" are kept. With nothing
        /// checked, lv stays 0. Int32.Parse throws FormatException on a non-numeric Level.
        /// </summary>
        private ParametrosReporteCuentas getParametersFrom(VMSelectorNiveles vmSelectorNiveles)
        {
            ParametrosReporteCuentas parameters = new ParametrosReporteCuentas();

            int lv = 0;
            if (vmSelectorNiveles.Level1)
                lv = 1;
            if (vmSelectorNiveles.Level2)
                lv = 2;
            if (vmSelectorNiveles.Level3)
                lv = 3;
            if (vmSelectorNiveles.Level4)
                lv = 4;
            if (vmSelectorNiveles.Level5)
                lv = 5;
            if (vmSelectorNiveles.Level6)
                lv = 6;

            parameters.Cuentas = vmSelectorNiveles.LevelAll ? this.CuentasAgrupadas.ToList() : this.CuentasAgrupadas.Where(b => Int32.Parse(b.Level) <= lv).ToList();
            parameters.PathFileName = vmSelectorNiveles.FullPathFile;

            return parameters;
        }
        #endregion

        #region Properties with Accessors.
        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<CuentaAgrupada> cuentasAgrupadas;
        public ObservableCollection<CuentaAgrupada> CuentasAgrupadas
        {
            get { return this.cuentasAgrupadas; }
            set { NotifyPropertyChangedExtension.MutateVerbose(this, ref this.cuentasAgrupadas, value, RaisePropertyChanged(), "CuentasAgrupadas"); }
        }

        private bool isLoading;
        public bool IsLoading
        {
            get { return this.isLoading; }
            set { NotifyPropertyChangedExtension.MutateVerbose(this, ref this.isLoading, value, RaisePropertyChanged(), "IsLoading"); }
        }

        private ICommand buildReportePdfCommand;
        public ICommand BuildReportePdfCommand
        {
            get
            {
                if (this.buildReportePdfCommand == null)
                {
                    // Created on first read and reused afterwards. Its can-execute check always
                    // returns true.
                    this.buildReportePdfCommand = new CommandHandler(() => this.buildReportePdf(), () => true);
                }
                return this.buildReportePdfCommand;
            }
        }

        private ICommand buildReporteExcelCommand;
        public ICommand BuildReporteExcelCommand
        {
            get
            {
                if (this.buildReporteExcelCommand == null)
                {
                    this.buildReporteExcelCommand = new CommandHandler(() => this.buildReporteExcel(), () => true);
                }
                return this.buildReporteExcelCommand;
            }
        }

        private string txtSearchAccount;
        public string TxtSearchAccount
        {
            get { return this.txtSearchAccount; }
            set
            {
                // Filtering runs synchronously in the setter on each distinct change of the search
                // text.
                if (value != this.txtSearchAccount)
                {
                    this.txtSearchAccount = value;

                    filterCuentas(txtSearchAccount);

                    NotifyPropertyChangedExtension.MutateVerbose(this, ref this.txtSearchAccount, value, RaisePropertyChanged(), "TxtSearchAccount");
                }
            }
        }
        #endregion
    }
}
