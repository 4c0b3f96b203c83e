/*
 * A póliza read from QuickBooks and its lines, as read by the report and SAT XML writers.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    /// <summary>
    /// A QuickBooks transaction as a póliza: Tipo "1" deposit (ingreso), "2" check (egreso), "3"
    /// journal entry (diario), with its debit and credit lines.
    /// </summary>
    public class RegistroPoliza
    {
        public string ListId { get; set; }
        public string TxnId { get; set; }
        public DateTime TxnDate { get; set; }
        public string Tipo { get; set; }
        public string TipoDocumento { get; set; }
        public string Referencia { get; set; }
        public string Cliente { get; set; }
        /// <summary>
        /// CustomerRefId looks up the customer's or vendor's bank data, while Cliente is the name
        /// shown in reports and written as Benef.
        /// </summary>
        public string CustomerRefId { get; set; }
        public string Proyecto { get; set; }
        public string CurrencyRef { get; set; }
        public float? ExchangeRate { get; set; }
        /// <summary>
        /// A null total is shown and written as 0.00.
        /// </summary>
        public double? TotalAmount { get; set; }
        /// <summary>
        /// Starts empty, so readers can loop without a null check. A póliza with no lines gets no
        /// Transaccion in the XML, and so none of its CFDIs or payments are written.
        /// </summary>
        public List<LineaPoliza> Lineas { get; set; } = new List<LineaPoliza>();
    }

    public class LineaPoliza
    {
        public string AccountListId { get; set; }
        public string AccountNumber { get; set; }
        public string AccountName { get; set; }
        public string Memo { get; set; }
        public double Debe { get; set; }
        public double Haber { get; set; }
    }
}
