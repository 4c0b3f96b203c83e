/*
 * Lists the companies from the EmpresaController singleton in a bindable collection and deletes
 * them through the same controller.
 */
using Controller;
using Model.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JalmeNo.ViewModel
{
    using Empresa = global::Model.Entities.Empresa;

    public class VMEmpresa
    {
        #region Propiedades instancias de objetos.
        private readonly EmpresaController controller;
        #endregion

        #region Constructor e Inicializadores de listas e instanacia de objetos.
        public VMEmpresa()
        {
            controller = EmpresaController.getInstance();
            initEmpresas();
        }

        public void initEmpresas()
        {
            // The bound collection is refilled in place, so the view shows a company just added.
            Empresas = Empresas ?? new ObservableCollection<Empresa>();
            Empresas.Clear();
            List<Empresa> empresas = controller.getAll().ToList();

            empresas.ForEach(r => Empresas.Add(r));
        }

        /// <summary>
        /// The company leaves the bound list only when the controller reports the delete succeeded.
        /// On false, the list is unchanged.
        /// </summary>
        public bool deleteEmpresa(Empresa empresa)
        {
            bool isRemoved = controller.delete(empresa);

            if (isRemoved)
            {
                Empresas.Remove(empresa);
            }

            return isRemoved;
        }
        #endregion

        #region Listas Binding.
        public ObservableCollection<Empresa> Empresas { get; set; }
        #endregion
    }
}
