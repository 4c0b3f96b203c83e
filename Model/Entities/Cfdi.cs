using System;

namespace Model.Entities
{
    /// <summary>
    /// A CFDI invoice as the program reads it from its XML file.
    /// </summary>
    public class Cfdi
    {
        public string UUID { get; set; }
        public string Folio { get; set; }
        public DateTime Fecha { get; set; }
        public string RfcEmisor { get; set; }
        public string RfcReceptor { get; set; }
        public double Total { get; set; }
        public string Moneda { get; set; }
        public double? TipoCambio { get; set; }
    }

    public class RelacionPolizaCfdi
    {
        public string TxnId { get; set; }
        public Cfdi Cfdi { get; set; }
    }
}
