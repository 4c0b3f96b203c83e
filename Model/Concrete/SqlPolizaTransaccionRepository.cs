/*
 * Keeps, per RFC and QuickBooks transaction, the comprobante type and the payment-method flags in
 * the PolizaTransaccion table.
 */
using Model.Abstract;
using Model.Entities;
using System.Linq;

namespace Model.Concrete
{
    public class SqlPolizaTransaccionRepository
    {
        private readonly ISqlConnectionDB db;

        public SqlPolizaTransaccionRepository(ISqlConnectionDB db)
        {
            this.db = db ?? new SqlConnectionDB();
        }

        public PolizaTransaccion getBy(string rfc, string txnId)
        {
            // The flags are stored as integers, and any non-zero value reads as true. Returns null
            // when there is no row.
            return db.query("SELECT * FROM PolizaTransaccion WHERE Rfc = @p0 AND TxnId = @p1", r => new PolizaTransaccion()
            {
                Rfc = r.text("Rfc"),
                TxnId = r.text("TxnId"),
                TipoComprobante = r.text("TipoComprobante"),
                Transferencia = (long)r["Transferencia"] != 0,
                Cheque = (long)r["Cheque"] != 0,
                OtroMetodoPago = (long)r["OtroMetodoPago"] != 0
            }, rfc ?? "", txnId).FirstOrDefault();
        }

        public bool saveOrUpdate(PolizaTransaccion t)
        {
            // Boolean values bind as 1 or 0. INSERT OR REPLACE overwrites the transaction's
            // earlier row when Rfc and TxnId form a unique key of the table.
            return db.execute("INSERT OR REPLACE INTO PolizaTransaccion (Rfc, TxnId, TipoComprobante, Transferencia, Cheque, OtroMetodoPago) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                t.Rfc ?? "", t.TxnId, t.TipoComprobante, t.Transferencia, t.Cheque, t.OtroMetodoPago) > 0;
        }
    }
}
