/*
 * Shows the child accounts of one parent account and filters them by level through mutually
 * exclusive options. Children are fetched once from CuentasController into cacheSubcuentas. Each
 * level setter clears the others through deseleccionar and then calls filtrar, which rebuilds
 * SubCuentas from the cache. There is no level 1 option; LevelAll shows every child.
 */
using Controller;
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace JalmeNo.ViewModel
{
    public class VMListSubCuentas : INotifyPropertyChanged
    {
        #region Properties
        private readonly CuentasController controller;

        private CuentaAgrupada cuentaPadre;
        private List<CuentaAgrupada> cacheSubcuentas;
        #endregion

        #region Constructor e Initialize Lists.
        /// <summary>
        /// Loads before LevelAll is set, so the first filter has data. Every flag starts false, so
        /// LevelAll = true changes only itself and filters to the full list.
        /// </summary>
        public VMListSubCuentas(CuentaAgrupada cuentaPadre)
        {
            this.cuentaPadre = cuentaPadre;

            controller = CuentasController.getInstance();
            this.SubCuentas = new System.Collections.ObjectModel.ObservableCollection<CuentaAgrupada>();
            loadSubCuentas();

            this.LevelAll = true;
        }
        #endregion

        #region Notifier when property is changed.
        public event PropertyChangedEventHandler PropertyChanged;
        public void notify(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private void loadSubCuentas()
        {
            this.SubCuentas.Clear();
            // Fetched once per instance; later filtering never queries the controller again.
            this.cacheSubcuentas = controller.getCuentasHijasBy(cuentaPadre.ListId).ToList();
            refreshSubCuentas(cacheSubcuentas);
        }

        #region Checks Niveles mutex.
        private bool levelAll;
        /// <summary>
        /// Checking an option first clears every other one through deseleccionar, so at most one
        /// stays checked. Unchecking the checked option leaves none checked, and filtrar then
        /// empties the list.
        /// </summary>
        public bool LevelAll
        {
            get { return levelAll; }
            set
            {
                if (!(value == levelAll))
                {
                    if (value)
                        this.deseleccionar();
                    levelAll = value;
                    notify("LevelAll");

                    // Filtering runs on every change, including the cascading resets done by
                    // deseleccionar.
                    this.filtrar();
                }
            }
        }

        private bool level2;
        public bool Level2
        {
            get { return level2; }
            set
            {
                if (!(value == level2))
                {
                    if (value)
                        this.deseleccionar();
                    level2 = value;
                    notify("Level2");

                    this.filtrar();
                }
            }
        }

        private bool level3;
        public bool Level3
        {
            get { return level3; }
            set
            {
                // Example: with Level2 checked, setting Level3 makes deseleccionar flip Level2 to
                // false, whose own filtrar briefly shows nothing. Then level3 is stored, and
                // filtrar shows only the level "3" children.
                if (!(value == level3))
                {
                    if (value)
                        this.deseleccionar();
                    level3 = value;
                    notify("Level3");

                    this.filtrar();
                }
            }
        }

        private bool level4;
        public bool Level4
        {
            get { return level4; }
            set
            {
                if (!(value == level4))
                {
                    if (value)
                        this.deseleccionar();
                    level4 = value;
                    notify("Level4");

                    this.filtrar();
                }
            }
        }

        private bool level5;
        public bool Level5
        {
            get { return level5; }
            set
            {
                if (!(value == level5))
                {
                    if (value)
                        this.deseleccionar();
                    level5 = value;
                    notify("Level5");

                    this.filtrar();
                }
            }
        }

        private bool level6;
        public bool Level6
        {
            get { return level6; }
            set
            {
                if (!(value == level6))
                {
                    if (value)
                        this.deseleccionar();
                    level6 = value;
                    notify("Level6");

                    this.filtrar();
                }
            }
        }

        /// <summary>
        /// Runs while the option being checked is still false, so its own reset is a no-op and does
        /// not recurse. Only the previously checked option actually changes.
        /// </summary>
        private void deseleccionar()
        {
            LevelAll = false;
            Level2 = false;
            Level3 = false;
            Level4 = false;
            Level5 = false;
            Level6 = false;
        }
        #endregion

        #region Metodos de busquedas y filtros
        /// <summary>
        /// Skips all work when the cache is null or empty, leaving SubCuentas as it is. Levels
        /// match as exact strings, so "2" matches but "02" does not. With no option checked, the
        /// result is empty and the list is cleared.
        /// </summary>
        public void filtrar()
        {
            if ((cacheSubcuentas != null) && (cacheSubcuentas.Count() > 0))
            {
                List<CuentaAgrupada> subcuentas = new List<CuentaAgrupada>();

                if (LevelAll)
                {
                    subcuentas = cacheSubcuentas.ToList();
                }

                if (Level2)
                {
                    subcuentas = cacheSubcuentas.Where(c => c.Level.Equals("2")).ToList();
                }

                if (Level3)
                {
                    subcuentas = cacheSubcuentas.Where(c => c.Level.Equals("3")).ToList();
                }

                if (Level4)
                {
                    subcuentas = cacheSubcuentas.Where(c => c.Level.Equals("4")).ToList();
                }

                if (Level5)
                {
                    subcuentas = cacheSubcuentas.Where(c => c.Level.Equals("5")).ToList();
                }

                if (Level6)
                {
                    subcuentas = cacheSubcuentas.Where(c => c.Level.Equals("6")).ToList();
                }

                refreshSubCuentas(subcuentas);
            }
        }

        /// <summary>
        /// A null list keeps the current items; otherwise the bound collection is refilled in
        /// place.
        /// </summary>
        private void refreshSubCuentas(List<CuentaAgrupada> subcuentas)
        {
            if (subcuentas != null)
            {
                this.SubCuentas.Clear();
                subcuentas.ForEach(s => this.SubCuentas.Add(s));
            }
        }
        #endregion

        #region Properties Accessors
        public ObservableCollection<CuentaAgrupada> SubCuentas { get; set; }
        #endregion
    }
}
