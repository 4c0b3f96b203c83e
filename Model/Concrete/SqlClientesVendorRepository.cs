/*
 * Keeps a bank and an account per QuickBooks entity (ListId) and RFC in the ClientesVendor table.
 */
using Model.Abstract;
using Model.Entities;
using System.Linq;

namespace Model.Concrete
{
    public class SqlClientesVendorRepository
    {
        private readonly ISqlConnectionDB db;

        public SqlClientesVendorRepository(ISqlConnectionDB db)
        {
            this.db = db ?? new SqlConnectionDB();
        }

        public ClientesVendor getBy(string listId, string rfc)
        {
            // Returns null when no row matches. Null keys are looked up as "".
            return db.query("SELECT * FROM ClientesVendor WHERE ListId = @p0 AND Rfc = @p1", r => new ClientesVendor()
            {
                ListId = r.text("ListId"),
                Rfc = r.text("Rfc"),
                Banco = r.text("Banco"),
                Cuenta = r.text("Cuenta")
            }, listId ?? "", rfc ?? "").FirstOrDefault();
        }

        public bool saveOrUpdate(ClientesVendor cs)
        {
            // Uses INSERT OR REPLACE, so saving the same entity again overwrites its row when Rfc
            // and ListId form a unique key.
            return db.execute("INSERT OR REPLACE INTO ClientesVendor (Rfc, ListId, Banco, Cuenta) VALUES (@p0, @p1, @p2, @p3)",
                cs.Rfc ?? "", cs.ListId ?? "", cs.Banco, cs.Cuenta) > 0;
        }
    }
}
