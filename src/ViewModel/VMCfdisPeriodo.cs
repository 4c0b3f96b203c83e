/*
 * Keeps the list of CFDI rows for one period. The constructor fills it from the records saved for
 * that period. addCfdis appends rows built from files the view picks, saveCfdis stores every row
 * under the period, and cleanCfdis deletes them after the view confirms. Rows are kept unique by
 * UUID. Each row's IsSelected change is forwarded through SelectionChanged, and markAsSelected
 * flags rows that already have a link. CommandHandler wraps the three commands.
 */
namespace JalmeNo.ViewModel
{
    using global::Model.Entities;
    using global::Model.Services;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    public class VMCfdisPeriodo : INotifyPropertyChanged
    {
        private ICommand addCfdisCommand;
        private ICommand saveCfdisCommand;
        private ICommand cleanCfdisCommand;
        private CfdiServices service;
        private DateTime periodo;
        private bool isEditMode;

        public event PropertyChangedEventHandler PropertyChanged;

        public Action<string> DisplaySavedCfdis;
        public Func<bool> QuestionDeletedCfdis;

        public VMCfdisPeriodo(DateTime periodo, bool isEditMode)
        {
            // The predicates capture the isEditMode argument, so all three commands stay enabled
            // or disabled for the whole life of this instance.
            addCfdisCommand = new CommandHandler(() => addCfdis(), () => isEditMode);
            saveCfdisCommand = new CommandHandler(() => saveCfdis(), () => isEditMode);
            cleanCfdisCommand = new CommandHandler(() => cleanCfdis(), () => isEditMode);
            this.periodo = periodo;
            this.isEditMode = isEditMode;
            service = CfdiServices.getInstance();
            // The collection must exist before load runs, because load checks it for duplicates.
            VMCfdis = new ObservableCollection<VMCfdiPeriodo>();
            load(periodo);
        }

        private void load(DateTime periodo)
        {
            var savedCfdis = service.getSavedFrom(periodo);
            foreach (Cfdi cfdi in savedCfdis)
            {
                // A saved record whose UUID is already listed is skipped, so two saved entries
                // with the same UUID yield one row.
                if(VMCfdis
                    .Where(vm => vm.Cfdi.UUID.Equals(cfdi.UUID))
                    .Count() <= 0)
                {
                    VMCfdiPeriodo vm = new VMCfdiPeriodo(cfdi);
                    setListener(vm);
                    VMCfdis.Add(vm);
                }
            }
        }

        /// <summary>
        /// Sets HasRelacion, not IsSelected, so SelectionChanged is not raised; a Cfdi whose UUID
        /// is not listed is ignored.
        /// </summary>
        public void markAsSelected(Cfdi cfdi)
        {
            var vmCfdi = VMCfdis
                .Where(vm => vm.Cfdi.UUID.Equals(cfdi.UUID))
                .FirstOrDefault();

            if(vmCfdi != null)
            {
                vmCfdi.HasRelacion = true;
            }
        }

        private Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return (args) => PropertyChanged?.Invoke(this, args);
        }

        public bool IsEditMode { get => isEditMode; }

        public ICommand AddCfdisCommand { get => addCfdisCommand; }

        public ICommand SaveCfdisCommand { get => saveCfdisCommand; }

        public ICommand CleanCfdisCommand { get => cleanCfdisCommand; }

        public ObservableCollection<VMCfdiPeriodo> VMCfdis { get; set; }

        public Func<List<string>> OpenFormAndSelectedFiles { get; set; }

        private void addCfdis()
        {
            var selectedFiles = OpenFormAndSelectedFiles?.Invoke();
            IEnumerable<Cfdi> cfdis = service.getFromPaths(selectedFiles);

            cfdis.ToList().ForEach(cfdi =>
            {
                if (VMCfdis
                    .Where(vm => vm.Cfdi.UUID.Equals(cfdi.UUID))
                    .Count() <= 0)
                {
                    VMCfdiPeriodo vm = new VMCfdiPeriodo(cfdi);
                    setListener(vm);
                    VMCfdis.Add(vm);
                }
            });
        }

        /// <summary>
        /// Only IsSelected changes are forwarded. SelectionChanged is read when the event fires, so
        /// it may be assigned after rows exist; until then changes are dropped.
        /// </summary>
        private void setListener(VMCfdiPeriodo vm)
        {
            vm.PropertyChanged += (obj, args) => 
            {
                if (args.PropertyName.Equals("IsSelected"))
                {
                    SelectionChanged?.Invoke(obj as VMCfdiPeriodo);
                }
            };
        }

        public Action<VMCfdiPeriodo> SelectionChanged { get; set; }

        private void saveCfdis()
        {
            bool result = true;
            if (VMCfdis.Count > 0)
            {
                foreach (var vm in VMCfdis)
                {
                    // The service call sits left of &&, so every row is saved even after one
                    // fails, and a single failure turns the message into the error text. An empty
                    // list shows no message.
                    result = service.save(vm.Cfdi, periodo) && result;
                }

                var message = result ?
                    "Los cfdis se han guardado con éxito" : "Error al guardar cfdis";

                DisplaySavedCfdis?.Invoke(message);
            }
        }

        private void cleanCfdis()
        {
            if(VMCfdis.Count > 0)
            {
                // A missing callback yields null, which the == true test treats as no.
                var answer = QuestionDeletedCfdis?.Invoke();

                if(answer == true) 
                {
                    // Iterates over a copy because removing from the collection being enumerated
                    // would throw; rows whose delete fails stay listed.
                    foreach(var vm in VMCfdis.ToList())
                    {
                        bool result = service.delete(vm.Cfdi, periodo);
                        if(result) 
                        {
                            VMCfdis.Remove(vm);
                        }
                    }
                }
            }
        }
    }

    public class CommandHandler : ICommand
    {
        private Action _action;
        private Func<bool> _canExecute;

        /// <summary>
        /// Tied to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own input
        /// events rather than on an explicit raise.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public CommandHandler(Action action, Func<bool> canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // Both CanExecute and Execute ignore the command parameter.
            return _canExecute.Invoke();
        }

        public void Execute(object parameter)
        {
            _action.Invoke();
        }
    }
}
