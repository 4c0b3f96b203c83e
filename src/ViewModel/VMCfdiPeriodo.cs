/*
 * Wraps one Cfdi as a list row with two bindable flags, IsSelected and HasRelacion. Each setter
 * hands MutateVerbose its backing field by ref, the new value, a callback that raises
 * PropertyChanged on this row, and the property name, so an owner such as VMCfdisPeriodo can react
 * to IsSelected by name.
 */
namespace JalmeNo.ViewModel
{
    using JalmeNo.Model;
    using global::Model.Entities;
    using System;
    using System.ComponentModel;

    public class VMCfdiPeriodo : INotifyPropertyChanged
    {
        private Cfdi cfdi;

        public event PropertyChangedEventHandler PropertyChanged;

        public VMCfdiPeriodo(Cfdi cfdi)
        {
            this.cfdi = cfdi;
        }

        private bool isSelected;
        private bool hasRelacion;

        private Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return (args) => PropertyChanged?.Invoke(this, args);
        }

        public Cfdi Cfdi { get => cfdi; }

        public bool IsSelected {
            get => isSelected;
            set => this.MutateVerbose(ref isSelected, value, RaisePropertyChanged(), "IsSelected");
        }

        public bool HasRelacion {
            get => hasRelacion;
            set => this.MutateVerbose(ref hasRelacion, value, RaisePropertyChanged(), "HasRelacion");
        }
    }
}
