/*
 * View model for SAT and QB account catalogs. The constructor fetches both account lists once from
 * the shared service and keeps them as caches. The bindable collections are then refilled from
 * those caches, either in full or through the QB text filter. Selecting an SAT account refreshes
 * every bound property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Model.Entities;
using Model.Services;

namespace JalmeNo.ViewModel
{
    public class VMAgrupadoCuentas : INotifyPropertyChanged
    {
        List<QBAccount> cacheQB;
        List<SATAccount> cacheSAT;
        SATAccount selectedSATAccount;
        AgrupadoCuentasServices services;
        public event PropertyChangedEventHandler PropertyChanged;

        public VMAgrupadoCuentas()
        {
            services = AgrupadoCuentasServices.getInstance();
            cacheQB = services.getQBAccounts("").ToList();
            cacheSAT = services.getSATAccounts().ToList();
            CatalogQB = new ObservableCollection<QBAccount>();
            CatalogSAT = new ObservableCollection<SATAccount>();
            setInitialData();
        }

        public void setInitialData()
        {
            // Clearing and refilling keeps the same collection instances, so existing bindings
            // keep receiving change notifications.
            CatalogQB.Clear();
            cacheQB.ForEach(c=>CatalogQB.Add(c));
            CatalogSAT.Clear();
            cacheSAT.ForEach(c => CatalogSAT.Add(c));
        }

        public void filtrarCatalogQB(string txtToFilter)
        {
            // The match ignores case and checks either field: "caja" matches AccountQB "CAJA-01"
            // or Nombre "Caja chica". Null entries or null fields fail the "== true" test and are
            // left out.
            List<QBAccount> lst = cacheQB.Where(c => c?.AccountQB?.ToLower().Contains(txtToFilter.ToLower()) == true || c?.Nombre?.ToLower().Contains(txtToFilter.ToLower()) == true ).ToList();
            CatalogQB.Clear();
            lst.ForEach(c => CatalogQB.Add(c));
        }

        public void notify(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public SATAccount SelectedSATAccount
        {
            get { return this.selectedSATAccount; }
            set
            {
                if (value != this.selectedSATAccount)
                {
                    this.selectedSATAccount = value;
                    notify("SelectedSATAccount");
                    // An empty property name tells WPF that all properties changed, which makes it
                    // re-read LockedSectionIfSelectedSataAccountIsNull.
                    notify("");
                }
            }
        }

        public Boolean LockedSectionIfSelectedSataAccountIsNull
        {
            get
            {
                // Returns true once an SAT account is selected and false while none is.
                return (selectedSATAccount != null);
            }
        }

        public ObservableCollection<SATAccount> CatalogSAT { get; set; }
        public ObservableCollection<QBAccount> CatalogQB { get; set; }
    }
}
