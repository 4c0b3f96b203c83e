/*
 * Backs a dialog that edits a poliza's payment data for the selected company. Construction loads
 * the saved PolizaTransaccion for the company RFC or starts a new one, and loads the comprobante
 * types. It also fills the bank and account fields from the company and the customer/vendor,
 * placed by Tipo. SaveCommand writes the transaction, then the company's bank data, then the
 * customer/vendor's, and calls SaveError if a step fails.
 */
namespace JalmeNo.ViewModel
{
    using Controller;
    using global::Model.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    public class VMDialogDatosPoliza
    {
        private ItemTipoComprobante tipoComprobante;
        private RegistroPoliza poliza;
        private ICommand saveCommand;
        private PolizaTransaccion transaccion;
        private DatosPolizaController controller;

        public VMDialogDatosPoliza(RegistroPoliza poliza)
        {
            this.poliza = poliza;
            // The controller is assigned first because both loading steps below call it.
            this.controller = DatosPolizaController.getInstance();
            saveCommand = new CommandHandler(() => saveData(), () => true);
            loadTransaccion();
            setDatosBanco();
        }

        /// <summary>
        /// Tipo "1" puts the company as destination and the customer/vendor as origin; any other
        /// Tipo swaps them.
        /// </summary>
        private void setDatosBanco()
        {
            var empresa = Session.EmpresaSeleccionada;
            // With no company or no stored customer/vendor data, the matching fields stay null.
            var csList = controller.getDatosClienteVendor(poliza.CustomerRefId, empresa?.Rfc);

            if (poliza.Tipo.Equals("1")) {
                BancoDestino = empresa?.Banco;
                CuentaDestino = empresa?.Cuenta;

                BancoOrigen = csList?.Banco;
                CuentaOrigen = csList?.Cuenta;
            }
            else {
                BancoOrigen = empresa?.Banco;
                CuentaOrigen = empresa?.Cuenta;

                BancoDestino = csList?.Banco;
                CuentaDestino = csList?.Cuenta;
            }
        }

        public void loadTransaccion()
        {
            // With no company selected, the RFC is the empty string.
            string rfc = Session.EmpresaSeleccionada?.Rfc??"";

            transaccion = controller.getPolizaTransaccion(poliza, rfc);
            if (transaccion == null)
            {
                // A poliza with no saved transaction gets a new one keyed by RFC and TxnId, so the
                // payment checkboxes always have an object to write to.
                transaccion = new PolizaTransaccion()
                {
                    Rfc = rfc,
                    TxnId = poliza.TxnId
                };
            }

            TiposComprobante = controller.getTiposComprobantes().ToList();
            // Goes through the property setter, which writes the Clave back into the transaction.
            // When no type matches, the result is null and the stored Clave is left unchanged.
            TipoComprobante = TiposComprobante
                .Where(tc => tc.Clave == transaccion.TipoComprobante)
                .FirstOrDefault();
        }

        private void saveData()
        {
            bool result = true;
            var empresa = Session.EmpresaSeleccionada;
            ClientesVendor cs = new ClientesVendor()
            {
                ListId = poliza.CustomerRefId,
                Rfc = empresa?.Rfc
            };

            // Reverses setDatosBanco. For Tipo "1" the company takes the destination fields and
            // the customer/vendor the origin ones. For any other Tipo, e.g. "2", the company takes
            // BancoOrigen and the customer/vendor BancoDestino.
            empresa.Banco = poliza.Tipo.Equals("1") ? BancoDestino : BancoOrigen;
            empresa.Cuenta = poliza.Tipo.Equals("1") ? CuentaDestino : CuentaOrigen;

            cs.Banco = poliza.Tipo.Equals("1") ? BancoOrigen : BancoDestino;
            cs.Cuenta = poliza.Tipo.Equals("1") ? CuentaOrigen : CuentaDestino;

            // && short-circuits, so after the first failure the later updates are not attempted;
            // e.g. a failed transaction save leaves both bank records as they were.
            result = result && controller.saveOrUpdatePolizaTransaccion(transaccion);
            result = result && controller.updateDatosBancoEmpresa(empresa);
            result = result && controller.updateDatosBancoClienteVendor(cs);
            if (!result)
            {
                SaveError?.Invoke();
            }
        }

        /// <summary>
        /// Set by the view to tell the user that the data was not saved.
        /// </summary>
        public Action SaveError { get; set; }

        public ICommand SaveCommand { get => saveCommand; }
        public string Poliza { get => poliza.Referencia; }
        public string Proyecto { get => poliza.Proyecto; }
        public string Cliente { get => poliza.Cliente; }
        public string Amount { get => poliza.TotalAmount.GetValueOrDefault().ToString("C2"); }

        public string TipoCambio { get => $"{poliza.ExchangeRate.GetValueOrDefault().ToString("C2")} {poliza.CurrencyRef}"; }

        /// <summary>
        /// Amount times exchange rate, with a missing value counting as 0; e.g. 100 at 20.5 gives
        /// 2050, formatted as currency in the current culture.
        /// </summary>
        public string Total {
            get => (poliza.ExchangeRate.GetValueOrDefault() * poliza.TotalAmount.GetValueOrDefault())
                .ToString("C2");
        }

        public bool HasTransferencia {
            // The getter tolerates a null transaction, but the setter writes straight into it and
            // relies on loadTransaccion having created one.
            get { return transaccion?.Transferencia??false; }
            set { transaccion.Transferencia = value; }
        }

        public bool HasCheque {
            get { return transaccion?.Cheque??false; }
            set { transaccion.Cheque = value; }
        }

        public bool HasOtroMetodoPago {
            get { return transaccion?.OtroMetodoPago??false; }
            set { transaccion.OtroMetodoPago = value; }
        }

        public String BancoOrigen { get; set; }

        public String CuentaOrigen { get; set; }

        public String BancoDestino { get; set; }

        public String CuentaDestino { get; set; }

        public List<ItemTipoComprobante> TiposComprobante { get; set; }

        public ItemTipoComprobante TipoComprobante {
            get => tipoComprobante;
            set { tipoComprobante = value; 
                if (tipoComprobante != null)
                    transaccion.TipoComprobante = tipoComprobante.Clave; }
        }
    }
}
