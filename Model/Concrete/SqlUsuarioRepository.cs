/*
 * Checks whether a given user name and password pair is stored in the Usuario table.
 */
using Model.Abstract;

namespace Model.Concrete
{
    public class SqlUsuarioRepository
    {
        private readonly ISqlConnectionDB db;

        public SqlUsuarioRepository(ISqlConnectionDB db)
        {
            this.db = db ?? new SqlConnectionDB();
        }

        public bool exist(string userName, string password)
        {
            // Returns true when at least one row matches both values. Null values are compared as
            // "".
            return db.query("SELECT 1 FROM Usuario WHERE UserName = @p0 AND Password = @p1",
                r => true, userName ?? "", password ?? "").Count > 0;
        }
    }
}
