/*
 * Drives the dialog that links SAT accounts to QB accounts for the selected company. The
 * constructor loads three cached lists from CuentasController (SAT accounts, QB accounts and
 * existing links), and the bound collections show filtered views of them. Search text narrows the
 * SAT and QB lists, and choosing a SAT account shows only that account's links. Adding or removing
 * a link calls the controller first and, when it returns a result, updates both the cache and the
 * shown collection, so later filtering stays consistent.
 */
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JalmeNo.ViewModel
{
    public class VMDialogAgrupadorCuentas: INotifyPropertyChanged
    {
        private string txtSearchSAT;
        private string txtSearchQB;
        private CuentaAgrupada cuentaAgrupadaSeleccionada;
        private SATAccount cuentaSATSeleccionada;
        private QBAccount cuentaQBSeleccionada;
        private Controller.CuentasController controller;
        /// <summary>
        /// Full lists loaded once in init; every filter reads from these, never from the shown
        /// collections.
        /// </summary>
        private List<SATAccount> cacheCuentasSAT;
        private List<QBAccount> cacheCuentasQB;
        private List<CuentaAgrupada> cacheCuentasAgrupadas;


        public ObservableCollection<SATAccount> CuentasSAT { get; set; }
        public ObservableCollection<QBAccount> CuentasQB { get; set; }
        public ObservableCollection<CuentaAgrupada> CuentasAgrupadas { get; set; }

        public string TxtSearchSAT
        {
            get { return txtSearchSAT; }
            set
            {
                if (value != txtSearchSAT)
                {
                    txtSearchSAT = value;
                    // Filters before notifying, so the list already matches when the new text is
                    // announced.
                    filterCuentasSAT(txtSearchSAT);
                    notify("TxtSearchSAT");
                }
            }
        }

        public string TxtSearchQB
        {
            get { return txtSearchQB; }
            set
            {
                if (value != txtSearchQB)
                {
                    txtSearchQB = value;
                    filterCuentasQB(txtSearchQB);
                    notify("TxtSearchQB");
                }
            }
        }
        public SATAccount CuentaSATSeleccionada
        {
            get { return cuentaSATSeleccionada; }
            set
            {
                if (value != cuentaSATSeleccionada)
                {
                    cuentaSATSeleccionada = value;
                    notify("CuentaSATSeleccionada");
                    // Runs after the notification; a null selection leaves the shown links as they
                    // were.
                    filterCuentasSeleccionada();
                }
            }
        }
        public QBAccount CuentaQBSeleccionada
        {
            get { return cuentaQBSeleccionada; }
            set
            {
                if (value != cuentaQBSeleccionada)
                {
                    cuentaQBSeleccionada = value;
                    notify("CuentaQBSeleccionada");
                }
            }
        }

        public CuentaAgrupada CuentaAgrupadaSeleccionada
        {
            get { return cuentaAgrupadaSeleccionada; }
            set
            {
                if (value != cuentaAgrupadaSeleccionada)
                {
                    cuentaAgrupadaSeleccionada = value;
                    notify("CuentaAgrupadaSeleccionada");
                }
            }
        }

        /// <summary>
        /// Holds the text of the last exception caught in removeSelectedAccountAgrupadas; it raises
        /// no PropertyChanged.
        /// </summary>
        public string Log { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public VMDialogAgrupadorCuentas()
        {
            controller = Controller.CuentasController.getInstance();
            this.CuentasSAT = new ObservableCollection<SATAccount>();
            this.CuentasQB = new ObservableCollection<QBAccount>();
            this.CuentasAgrupadas = new ObservableCollection<CuentaAgrupada>();
            // init must run first, because seleccionarPrimeraCuenta picks from CuentasSAT and that
            // selection fills CuentasAgrupadas with the account's links. init reads
            // Session.EmpresaSeleccionada.Rfc, so a company has to be selected before this dialog
            // is built.
            init();
            seleccionarPrimeraCuenta();
        }
        public void addSelectedAccountQB()
        {
            if (CuentaQBSeleccionada != null)
            {
                // The duplicate check looks only at the links shown for the current SAT account,
                // matching their AccountNumber against the selected QB account number.
                var count = CuentasAgrupadas.Where(ca =>
                            ca.AccountNumber.Equals(CuentaQBSeleccionada.AccountQB)).Count();
                if (count == 0)
                {
                    var cagrupada = controller.addCuentaAgrupada(CuentaSATSeleccionada, CuentaQBSeleccionada);
                    if (cagrupada != null)
                    {
                        // The cached lists follow the shown ones, so the link stays when the SAT
                        // selection changes.
                        cacheCuentasAgrupadas.Add(cagrupada);
                        cacheCuentasQB.Remove(CuentaQBSeleccionada);
                        // Inserted at index 0 so the new link appears first; the QB account leaves
                        // both QB lists so it cannot be offered again.
                        CuentasAgrupadas.Insert(0, cagrupada);
                        CuentasQB.Remove(CuentaQBSeleccionada);
                    }
                }
            }
        }

        public bool removeSelectedAccountAgrupadas()
        {
            var success = false;
            try
            {
                if (CuentaAgrupadaSeleccionada != null)
                {
                    // With no selected company this read throws; the catch stores the exception in
                    // Log and the method returns false.
                    var rfc = Controller.Session.EmpresaSeleccionada.Rfc ?? "";
                    var cuentaQB = controller.removeCuentaAgrupada(CuentaAgrupadaSeleccionada);
                    // The controller returns the unlinked QB account, or null when nothing was
                    // removed; only a non-null result changes the lists and makes the result true.
                    if (cuentaQB != null)
                    {
                        cacheCuentasAgrupadas.Remove(CuentaAgrupadaSeleccionada);
                        cacheCuentasQB.Add(cuentaQB);
                        CuentasAgrupadas.Remove(CuentaAgrupadaSeleccionada);
                        CuentasQB.Add(cuentaQB);
                        success = true;
                    }

                }
            }
            catch (Exception e)
            {
                Log = e.ToString();
            }
            return success;
        }

        private void seleccionarPrimeraCuenta()
        {
            CuentaSATSeleccionada = CuentasSAT.FirstOrDefault();
        }

        private void init()
        {
            var rfc = Controller.Session.EmpresaSeleccionada.Rfc;
            cacheCuentasSAT = controller.getCuentasSAT().ToList();
            cacheCuentasQB = controller.getCuentasQB().ToList();
            cacheCuentasAgrupadas = controller.getCuentasAgrupadasBy().ToList();
            refreshCuentasSAT(cacheCuentasSAT);
            refreshCuentasQB(cacheCuentasQB);
        }

        /// <summary>
        /// Empty text restores the full cache, three or more characters filter by case-insensitive
        /// substring on name or account number, and one or two characters leave the list unchanged:
        /// "ban" keeps a SAT account named "Bancos". The text must not be null, since Length is
        /// read first.
        /// </summary>
        private void filterCuentasSAT(string txtToFilter)
        {
            if (txtToFilter.Length == 0)
            {
                refreshCuentasSAT(cacheCuentasSAT);
            }
            if (txtToFilter.Length >= 3)
            {
                var cuentasFiltradas = cacheCuentasSAT.Where(c => c.Nombre.ToLower().Contains(txtToFilter.ToLower()) ||
                                                                        c.AccountSat.ToLower().Contains(txtToFilter.ToLower()));
                refreshCuentasSAT(cuentasFiltradas.ToList());
            }
        }

        private void filterCuentasQB(string txtToFilter)
        {
            if (txtToFilter.Length == 0)
            {
                refreshCuentasQB(cacheCuentasQB);
            }
            if (txtToFilter.Length >= 3)
            {
                var cuentasFiltradas = cacheCuentasQB.Where(c => c.Nombre.ToLower().Contains(txtToFilter.ToLower()) ||
                                                                        c.AccountQB.ToLower().Contains(txtToFilter.ToLower()));
                refreshCuentasQB(cuentasFiltradas.ToList());

            }
        }

        private void filterCuentasSeleccionada()
        {
            if (cuentaSATSeleccionada != null)
            {
                // Exact, case-sensitive match on the SAT account number.
                var cuentasFiltradas = cacheCuentasAgrupadas.Where(c => c.AccountSat.Equals(cuentaSATSeleccionada.AccountSat)).ToList();
                refreshCuentasAgrupadas(cuentasFiltradas);
            }
        }

        public void notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Clears and re-adds, so the bound ObservableCollection instance is kept; a null list
        /// leaves it empty.
        /// </summary>
        private void refreshCuentasSAT(List<SATAccount> cuentas)
        {
            CuentasSAT.Clear();
            cuentas?.ForEach(c => CuentasSAT.Add(c));
        }

        private void refreshCuentasQB(List<QBAccount> cuentas)
        {
            CuentasQB.Clear();
            cuentas?.ForEach(c => CuentasQB.Add(c));
        }
        private void refreshCuentasAgrupadas(List<CuentaAgrupada> cuentas)
        {
            CuentasAgrupadas.Clear();
            cuentas?.ForEach(c => CuentasAgrupadas.Add(c));
        }
    }
}
