/*
 * Links CFDIs to QuickBooks transactions (pólizas) per RFC and month in the RelacionPolizaCfdi
 * table.
 */
using Model.Abstract;
using Model.Entities;
using System.Collections.Generic;

namespace Model.Concrete
{
    /// <summary>
    /// Which of a month's CFDIs (UUID) back which póliza (TxnId), per company (RFC).
    /// </summary>
    public class SqlRelacionPolizaCfdiRepository
    {
        private readonly ISqlConnectionDB db;

        public SqlRelacionPolizaCfdiRepository(ISqlConnectionDB db)
        {
            this.db = db ?? new SqlConnectionDB();
        }

        public List<RelacionPolizaCfdi> getBy(string rfc, string periodo, string txnId)
        {
            // The join returns only relations whose CFDI is still stored, each with its full Cfdi
            // read by SqlCfdiRepository.leer from the c.* columns. Results are ordered oldest
            // first.
            return db.query("SELECT r.TxnId, c.* FROM RelacionPolizaCfdi r JOIN Cfdi c ON c.Rfc = r.Rfc AND c.Periodo = r.Periodo AND c.UUID = r.UUID "
                + "WHERE r.Rfc = @p0 AND r.Periodo = @p1 AND r.TxnId = @p2 ORDER BY c.Fecha",
                r => new RelacionPolizaCfdi() { TxnId = r.text("TxnId"), Cfdi = SqlCfdiRepository.leer(r) },
                rfc ?? "", periodo, txnId);
        }

        public bool save(string rfc, string periodo, string txnId, string uuid)
        {
            // Saving an existing link again replaces it instead of adding a second row when the
            // four columns form a unique key.
            return db.execute("INSERT OR REPLACE INTO RelacionPolizaCfdi (Rfc, Periodo, TxnId, UUID) VALUES (@p0, @p1, @p2, @p3)",
                rfc ?? "", periodo, txnId, uuid) > 0;
        }
    }
}
