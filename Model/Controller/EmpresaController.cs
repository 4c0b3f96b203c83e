/*
 * Gives the company screens list, save, update and delete of companies. Each call goes to one SQL
 * repository and returns that repository's result unchanged. The single shared instance comes from
 * getInstance, which creates it on first use.
 */
using Model.Concrete;
using Model.Entities;
using System.Collections.Generic;

namespace Controller
{
    public class EmpresaController
    {
        private static EmpresaController instance;
        private readonly SqlEmpresaRepository repository = new SqlEmpresaRepository(null);

        public static EmpresaController getInstance()
        {
            return instance ?? (instance = new EmpresaController());
        }

        public IEnumerable<Empresa> getAll()
        {
            return repository.getEmpresas();
        }

        public bool save(Empresa empresa)
        {
            return repository.save(empresa);
        }

        public bool update(Empresa empresa)
        {
            return repository.update(empresa);
        }

        public bool delete(Empresa empresa)
        {
            return repository.delete(empresa);
        }
    }
}
