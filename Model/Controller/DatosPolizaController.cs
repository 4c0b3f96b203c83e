/*
 * Passes the payment data of a póliza between callers and three SQL repositories: the comprobante
 * type and payment flags per transaction, the bank data of a customer or vendor, and the company's
 * bank data. Each method hands its arguments to one repository and returns that repository's
 * result unchanged, so a false from a save or update comes from the repository.
 */
using Model.Concrete;
using Model.Entities;
using System.Collections.Generic;

namespace Controller
{
    /// <summary>
    /// The payment data of a póliza: its comprobante type and payment methods, and the bank data
    /// of the company and of the customer or vendor.
    /// </summary>
    public class DatosPolizaController
    {
        /// <summary>
        /// One shared controller: getInstance creates it on the first call and returns that same
        /// object afterwards, so the repositories below are created once.
        /// </summary>
        private static DatosPolizaController instance;
        private readonly SqlPolizaTransaccionRepository transacciones = new SqlPolizaTransaccionRepository(null);
        private readonly SqlClientesVendorRepository clientesVendor = new SqlClientesVendorRepository(null);
        private readonly SqlEmpresaRepository empresas = new SqlEmpresaRepository(null);

        public static DatosPolizaController getInstance()
        {
            return instance ?? (instance = new DatosPolizaController());
        }

        /// <summary>
        /// Builds a new list on each call. These Clave values are what
        /// PolizaTransaccion.TipoComprobante holds, and the pólizas XML switches on them; any other
        /// value is written as CompNal.
        /// </summary>
        public List<ItemTipoComprobante> getTiposComprobantes()
        {
            return new List<ItemTipoComprobante>()
            {
                new ItemTipoComprobante() { Clave = "CompNal", Descripcion = "Comprobante nacional" },
                new ItemTipoComprobante() { Clave = "CompNalOtr", Descripcion = "Comprobante nacional otro" },
                new ItemTipoComprobante() { Clave = "CompExt", Descripcion = "Comprobante extranjero" }
            };
        }

        /// <summary>
        /// Looks the transaction up by the company RFC and the póliza's TxnId. A null poliza throws
        /// here.
        /// </summary>
        public PolizaTransaccion getPolizaTransaccion(RegistroPoliza poliza, string rfc)
        {
            return transacciones.getBy(rfc, poliza.TxnId);
        }

        /// <summary>
        /// Looks the record up by the customer's ListId and the company RFC.
        /// </summary>
        public ClientesVendor getDatosClienteVendor(string customerRefId, string rfc)
        {
            return clientesVendor.getBy(customerRefId, rfc);
        }

        public bool saveOrUpdatePolizaTransaccion(PolizaTransaccion transaccion)
        {
            return transacciones.saveOrUpdate(transaccion);
        }

        public bool updateDatosBancoEmpresa(Empresa empresa)
        {
            return empresas.update(empresa);
        }

        public bool updateDatosBancoClienteVendor(ClientesVendor clienteVendor)
        {
            return clientesVendor.saveOrUpdate(clienteVendor);
        }
    }
}
