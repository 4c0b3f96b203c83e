/*
 * Lists, inserts, updates and deletes the companies in the Empresa table, each identified by its
 * Id.
 */
using Model.Abstract;
using Model.Entities;
using System.Collections.Generic;

namespace Model.Concrete
{
    public class SqlEmpresaRepository
    {
        private readonly ISqlConnectionDB db;

        /// <summary>
        /// A null connection means the default database.
        /// </summary>
        public SqlEmpresaRepository(ISqlConnectionDB db)
        {
            this.db = db ?? new SqlConnectionDB();
        }

        public IEnumerable<Empresa> getEmpresas()
        {
            // Id is read as long, the type in which SQLite integers come back.
            return db.query("SELECT * FROM Empresa ORDER BY Nombre", r => new Empresa()
            {
                Id = (long)r["Id"],
                Rfc = r.text("Rfc"),
                Nombre = r.text("Nombre"),
                Logo = r.text("Logo"),
                Banco = r.text("Banco"),
                Cuenta = r.text("Cuenta")
            });
        }

        public bool save(Empresa empresa)
        {
            // The insert and last_insert_rowid run in one command on one connection, so the id
            // that is read belongs to this row, and it is written back to empresa.Id. The method
            // returns true unless a call throws.
            empresa.Id = db.query("INSERT INTO Empresa (Rfc, Nombre, Logo, Banco, Cuenta) VALUES (@p0, @p1, @p2, @p3, @p4); SELECT last_insert_rowid()",
                r => (long)r[0], empresa.Rfc ?? "", empresa.Nombre, empresa.Logo, empresa.Banco, empresa.Cuenta)[0];
            return true;
        }

        public bool update(Empresa empresa)
        {
            // The Id is @p0 even though it comes last in the SQL, so it goes first in the values.
            return db.execute("UPDATE Empresa SET Rfc = @p1, Nombre = @p2, Logo = @p3, Banco = @p4, Cuenta = @p5 WHERE Id = @p0",
                empresa.Id, empresa.Rfc ?? "", empresa.Nombre, empresa.Logo, empresa.Banco, empresa.Cuenta) > 0;
        }

        public bool delete(Empresa empresa)
        {
            // Returns false when no row had that Id.
            return db.execute("DELETE FROM Empresa WHERE Id = @p0", empresa.Id) > 0;
        }
    }
}
