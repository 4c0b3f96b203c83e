/*
 * Reads, sets and removes the SAT code stored for each QuickBooks account ListId under an RFC, in
 * the CuentaAgrupada table.
 */
using Model.Abstract;
using System.Collections.Generic;
using System.Linq;

namespace Model.Concrete
{
    /// <summary>
    /// The SAT code given to each QuickBooks account (ListId) of a company (RFC).
    /// </summary>
    public class SqlCuentaAgrupadaRepository
    {
        private readonly ISqlConnectionDB db;

        public SqlCuentaAgrupadaRepository(ISqlConnectionDB db)
        {
            this.db = db ?? new SqlConnectionDB();
        }

        public Dictionary<string, string> getBy(string rfc)
        {
            // Returns a map from ListId to AccountSat. It is empty when the RFC has no codes, and
            // a null RFC is read as "".
            return db.query("SELECT ListId, AccountSat FROM CuentaAgrupada WHERE Rfc = @p0",
                r => new KeyValuePair<string, string>(r.text("ListId"), r.text("AccountSat")), rfc ?? "")
                .ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        public bool save(string rfc, string listId, string accountSat)
        {
            // Uses INSERT OR REPLACE, so giving an account a new code overwrites its old row when
            // Rfc and ListId form a unique key.
            return db.execute("INSERT OR REPLACE INTO CuentaAgrupada (Rfc, ListId, AccountSat) VALUES (@p0, @p1, @p2)",
                rfc ?? "", listId, accountSat) > 0;
        }

        public bool delete(string rfc, string listId)
        {
            // Returns false when the account had no row.
            return db.execute("DELETE FROM CuentaAgrupada WHERE Rfc = @p0 AND ListId = @p1", rfc ?? "", listId) > 0;
        }
    }
}
