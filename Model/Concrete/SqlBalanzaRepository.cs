/*
 * Keeps the rows of a computed trial balance in the Balanza table, one set per RFC and month, with
 * the amounts stored as the text the rows hold. getBy reads the rows back in the order replace
 * inserted them. replace swaps the whole set inside one transaction.
 */
using Model.Abstract;
using Model.Entities;
using System.Collections.Generic;

namespace Model.Concrete
{
    /// <summary>
    /// The computed rows of a month's trial balance (Periodo "yyyy-MM") of a company (RFC).
    /// </summary>
    public class SqlBalanzaRepository
    {
        private readonly ISqlConnectionDB db;

        public SqlBalanzaRepository(ISqlConnectionDB db)
        {
            // A null argument means the default database.
            this.db = db ?? new SqlConnectionDB();
        }

        public List<RegistroBalanza> getBy(string rfc, string periodo)
        {
            // rowid grows with each insert, so the rows come back in the order they were stored. A
            // null RFC is read as "", the same way replace stores it.
            return db.query("SELECT * FROM Balanza WHERE Rfc = @p0 AND Periodo = @p1 ORDER BY rowid", r => new RegistroBalanza()
            {
                AccountNumber = r.text("AccountNumber"),
                Nombre = r.text("Nombre"),
                Level = r.text("Level"),
                Naturaleza = r.text("Naturaleza"),
                Inicial = r.text("Inicial"),
                Debito = r.text("Debito"),
                Credito = r.text("Credito"),
                Final = r.text("Final")
            }, rfc ?? "", periodo);
        }

        /// <summary>
        /// Stores the rows in place of the month's old ones, all or nothing.
        /// </summary>
        public void replace(string rfc, string periodo, List<RegistroBalanza> balanza)
        {
            // If any statement throws, Commit is never reached, and disposing the open transaction
            // rolls it back, so the old rows stay.
            using (var connection = db.getConnection())
            using (var transaction = connection.BeginTransaction())
            {
                var delete = SqlHelper.crearComando(connection, "DELETE FROM Balanza WHERE Rfc = @p0 AND Periodo = @p1", new object[] { rfc ?? "", periodo });
                // Microsoft.Data.Sqlite requires every command on a connection with a pending
                // transaction to be bound to that transaction.
                delete.Transaction = transaction;
                delete.ExecuteNonQuery();
                // An empty list leaves the month with no rows.
                foreach (var b in balanza)
                {
                    var insert = SqlHelper.crearComando(connection,
                        "INSERT INTO Balanza (Rfc, Periodo, AccountNumber, Nombre, Level, Naturaleza, Inicial, Debito, Credito, Final) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                        new object[] { rfc ?? "", periodo, b.AccountNumber, b.Nombre, b.Level, b.Naturaleza, b.Inicial, b.Debito, b.Credito, b.Final });
                    insert.Transaction = transaction;
                    insert.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }
    }
}
