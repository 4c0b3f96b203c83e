using Microsoft.Data.Sqlite;

namespace Model.Abstract
{
    /// <summary>
    /// Hands out an open connection to the program's own database.
    /// </summary>
    public interface ISqlConnectionDB
    {
        SqliteConnection getConnection();
    }
}
