namespace Model.Entities
{
    /// <summary>
    /// Bank data of a QuickBooks customer or vendor (ListId) for the company's RFC.
    /// </summary>
    public class ClientesVendor
    {
        public string ListId { get; set; }
        public string Rfc { get; set; }
        public string Banco { get; set; }
        public string Cuenta { get; set; }
    }

    /// <summary>
    /// The comprobante type and payment methods given to a póliza (TxnId) for the company's RFC.
    /// </summary>
    public class PolizaTransaccion
    {
        public string Rfc { get; set; }
        public string TxnId { get; set; }
        public string TipoComprobante { get; set; }
        public bool Transferencia { get; set; }
        public bool Cheque { get; set; }
        public bool OtroMetodoPago { get; set; }
    }
}
