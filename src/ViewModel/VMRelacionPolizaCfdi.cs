/*
 * Steps through a list of polizas one at a time and links each one to CFDIs of the period. prepare
 * loads the links already saved, shows their count and sum, reports each linked Cfdi through
 * MarkAsSelected and starts an empty selection. SelectionChanged adds or removes CFDIs as rows are
 * toggled, and relacionarPolizaConCfdi saves a link for each selected one. The status compares the
 * poliza amount with the linked plus selected totals.
 */
namespace JalmeNo.ViewModel
{
    using JalmeNo.Model;
    using global::Model.Entities;
    using global::Model.Services;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    public class VMRelacionPolizaCfdi : INotifyPropertyChanged
    {
        private RegistroPoliza poliza;
        private int numeroCfdisRelacionados;
        private double montoCfdisRelacionados;
        private RelacionPolizaCfdiServices service;
        private DateTime periodo;
        private List<RegistroPoliza> polizas;
        private ICommand nextPolizaCommand;
        private ICommand prevPolizaCommand;
        private ICommand relacionarPolizaConCfdiCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public VMRelacionPolizaCfdi(List<RegistroPoliza> polizas, DateTime periodo)
        {
            service = RelacionPolizaCfdiServices.getInstance();
            nextPolizaCommand = new CommandHandler(() => nextPoliza(), () => true);
            prevPolizaCommand = new CommandHandler(() => prevPoliza(), () => true);
            relacionarPolizaConCfdiCommand = new CommandHandler(() => relacionarPolizaConCfdi(), () => true);
            // Poliza and CfdisSeleccionados stay null until prepare or a navigation command runs;
            // SelectionChanged needs the collection that prepare creates.
            this.polizas = polizas;
            this.periodo = periodo;
        }

        private Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return (args) => PropertyChanged?.Invoke(this, args);
        }

        public void prepare(RegistroPoliza poliza)
        {
            // A null poliza changes nothing, so the current entry and selection are kept.
            if (poliza != null)
            {
                Poliza = poliza;
                CfdisSeleccionados = new ObservableCollection<Cfdi>();
                var cfdiRelacionados = service.getCfdisRelacionadosBy(poliza, periodo);

                NumeroCfdisRelacionados = cfdiRelacionados.Count();
                // A missing Cfdi or Total counts as 0; e.g. linked totals of 100 and 250 give 350.
                MontoCfdisRelacionados = cfdiRelacionados.Sum(relacionCfdi => relacionCfdi?.Cfdi?.Total??0);

                cfdiRelacionados
                    ?.ToList()
                    ?.ForEach(cfdiRelacionado => MarkAsSelected?.Invoke(cfdiRelacionado.Cfdi));

                // The totals and the selection changed, so every label of the new entry is raised.
                UpdateLabelsSeleccionados();
            }
        }

        public void nextPoliza()
        {
            // IndexOf gives -1 when Poliza is null or not in the list, and then Poliza is left as
            // it was. From the last of 3 entries, index 2 becomes 3, ElementAtOrDefault returns
            // null, and the step wraps to the first entry.
            int index = polizas?.IndexOf(Poliza) ?? 0;
            if (index >= 0)
            {
                Poliza = polizas
                    ?.ElementAtOrDefault(++index);
            }

            if (Poliza == null)
            {
                Poliza = polizas
                    ?.FirstOrDefault();
            }

            prepare(poliza);
        }

        public void prevPoliza()
        {
            // From index 0 the index becomes -1, ElementAtOrDefault returns null, and the step
            // wraps to the last entry. In that case the prepare inside the branch gets null and
            // does nothing, and the final prepare loads the last entry.
            int index = polizas?.IndexOf(Poliza) ?? 0;

            if (index >= 0)
            {
                Poliza = polizas
                    ?.ElementAtOrDefault(--index);

                prepare(poliza);
            }

            if (Poliza == null)
            {
                Poliza = polizas
                    ?.LastOrDefault();
            }

            prepare(poliza);
        }

        public void SelectionChanged(VMCfdiPeriodo viewModel)
        {
            // Membership is decided by UUID, while adding and removing go through Contains on the
            // Cfdi instance.
            bool isAlreadyAdded = CfdisSeleccionados
                .Where(c => c?.UUID?.Equals(viewModel?.Cfdi?.UUID) == true)
                .Any();

            // Only a mismatch between the row's flag and the selection triggers an action, so a
            // repeated event for the same state is ignored.
            if (viewModel.IsSelected && !isAlreadyAdded)
            {
                addCfdiToSeleccion(viewModel.Cfdi);
            }

            if (!viewModel.IsSelected && isAlreadyAdded)
            {
                removeCfdiToSeleccion(viewModel.Cfdi);
            }
        }

        public void addCfdiToSeleccion(Cfdi cfdi)
        {
            if (!CfdisSeleccionados.Contains(cfdi))
            {
                CfdisSeleccionados.Add(cfdi);
                UpdateLabelsSeleccionados();
            }
        }

        public void removeCfdiToSeleccion(Cfdi cfdi)
        {
            if (CfdisSeleccionados.Contains(cfdi))
            {
                CfdisSeleccionados.Remove(cfdi);
                UpdateLabelsSeleccionados();
            }
        }

        public void relacionarPolizaConCfdi()
        {
            if (CfdisSeleccionados?.Count > 0)
            {
                List<Cfdi> relacionados = new List<Cfdi>();
                foreach (Cfdi cfdi in CfdisSeleccionados)
                {
                    // Each link is saved on its own, and a failed one does not stop the rest.
                    bool result = service.saveRelacion(poliza, cfdi, periodo);
                    if (result)
                    {
                        relacionados.Add(cfdi);
                    }
                }

                // Removal waits until after the loop because removing from a collection while
                // foreach enumerates it throws.
                relacionados?.ForEach(c => CfdisSeleccionados.Remove(c));
                // Reloading pulls the newly saved links into the linked totals; the failed ones
                // are kept as the selection that prepare starts afresh.
                var pendientes = CfdisSeleccionados;
                prepare(poliza);
                CfdisSeleccionados = pendientes;
                UpdateLabelsSeleccionados();
            }
        }

        /// <summary>
        /// These properties are computed and have no setters, so their changes are raised here
        /// after every change to the selection or the totals.
        /// </summary>
        private void UpdateLabelsSeleccionados()
        {
            RaisePropertyChanged()?.Invoke(new PropertyChangedEventArgs("NumeroCfdisSeleccionados"));
            RaisePropertyChanged()?.Invoke(new PropertyChangedEventArgs("MontoCfdisSeleccionados"));
            RaisePropertyChanged()?.Invoke(new PropertyChangedEventArgs("NuevoMontoTotal"));
            RaisePropertyChanged()?.Invoke(new PropertyChangedEventArgs("EstatusRelacion"));
            RaisePropertyChanged()?.Invoke(new PropertyChangedEventArgs("EstatusRelacionStr"));
        }

        public ObservableCollection<Cfdi> CfdisSeleccionados { get; private set; }

        public RegistroPoliza Poliza {
            get => poliza;
            set => this.MutateVerbose(ref poliza, value, RaisePropertyChanged(), nameof(Poliza));
        }

        public int NumeroCfdisRelacionados {
            get => numeroCfdisRelacionados;
            set => this.MutateVerbose(ref numeroCfdisRelacionados, value, RaisePropertyChanged(), nameof(NumeroCfdisRelacionados));
        }

        public double MontoCfdisRelacionados {
            get => montoCfdisRelacionados;
            set => this.MutateVerbose(ref montoCfdisRelacionados, value, RaisePropertyChanged(), nameof(MontoCfdisRelacionados));
        }

        public int NumeroCfdisSeleccionados {
            get => CfdisSeleccionados?.Count() ?? 0;
        }

        public double MontoCfdisSeleccionados {
            // Null totals are skipped by Sum; e.g. 100, null and 50 give 150. The result is 0
            // before prepare.
            get => CfdisSeleccionados?.Sum(cfdi => cfdi?.Total) ?? 0;
        }

        public EstatusRelacionPoliza EstatusRelacion
        {
            get
            {
                // Difference is the poliza amount minus linked plus selected totals. If it still
                // equals the amount, as when both totals are 0, the status is SinCfdi. Otherwise a
                // difference above 0 is Incompleto and 0 or below is Completo. For example, amount
                // 1000 with 600 gives 400, Incompleto, and with 1200 gives -200, Completo. A
                // missing amount gives SinCfdi.
                var diferencia = Poliza?.TotalAmount - NuevoMontoTotal;
                var estado = EstatusRelacionPoliza.SinCfdi;
                if (diferencia?.Equals(Poliza?.TotalAmount) == false) {
                    estado = diferencia > 0 ? EstatusRelacionPoliza.Incompleto : EstatusRelacionPoliza.Completo;
                }
                return estado;
            }
        }

        public string EstatusRelacionStr {
            get 
            {
                string estado = "";
                // An enum value outside the three cases yields the empty string.
                switch (EstatusRelacion)
                {
                    case EstatusRelacionPoliza.SinCfdi: estado = "Sin CFDI"; break;
                    case EstatusRelacionPoliza.Incompleto: estado = "Incompleto"; break;
                    case EstatusRelacionPoliza.Completo: estado = "Completo"; break;
                }
                return estado; 
            }
        }

        public double NuevoMontoTotal { get => MontoCfdisRelacionados + MontoCfdisSeleccionados; }

        public ICommand NextPolizaCommand { get => nextPolizaCommand; }

        public ICommand PrevPolizaCommand { get => prevPolizaCommand; }

        public ICommand RelacionarPolizaConCfdiCommand { get => relacionarPolizaConCfdiCommand; }

        /// <summary>
        /// Receives each linked Cfdi from prepare; its signature matches
        /// VMCfdisPeriodo.markAsSelected.
        /// </summary>
        public Action<Cfdi> MarkAsSelected { get; set;}
    }
}
