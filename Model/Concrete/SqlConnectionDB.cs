/*
 * Opens connections to the SQLite file at DefaultPath and, the first time a path is used in the
 * process, runs the embedded schema script on it. SqlHelper adds extension methods for
 * ISqlConnectionDB that open a connection for each statement, bind the values as @p0, @p1 and so
 * on, and dispose everything before returning. As a result, every repository call stands alone.
 */
using Microsoft.Data.Sqlite;
using Model.Abstract;
using System;
using System.Collections.Generic;
using System.IO;

namespace Model.Concrete
{
    /// <summary>
    /// The program's SQLite database file; the schema (Data/Schema.sql) is created on first use.
    /// </summary>
    public class SqlConnectionDB : ISqlConnectionDB
    {
        /// <summary>
        /// Holds the paths whose schema script has already run in this process. The set is shared
        /// by all instances, which is why it is locked.
        /// </summary>
        private static readonly HashSet<string> creadas = new HashSet<string>();

        /// <summary>
        /// The file of the default database, which every controller uses.
        /// </summary>
        public static string DefaultPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalmeNo", "JalmeNo.db");

        /// <summary>
        /// The caller owns the returned open connection and must dispose it.
        /// </summary>
        public SqliteConnection getConnection()
        {
            string path = DefaultPath;
            // Creates the file's folder when it is missing; SQLite then creates the file itself on
            // Open.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            var connection = new SqliteConnection("Data Source=" + path);
            connection.Open();

            lock (creadas)
            {
                // Add returns false for a path already seen, so the script runs once per path per
                // process. On each new start it runs again, on a file that may already hold the
                // tables.
                if (creadas.Add(path))
                {
                    using (var stream = typeof(SqlConnectionDB).Assembly.GetManifestResourceStream("Model.Data.Schema.sql"))
                    using (var command = connection.CreateCommand())
                    {
                        // The whole script is a single command text; Microsoft.Data.Sqlite runs
                        // its statements one after another.
                        command.CommandText = new StreamReader(stream).ReadToEnd();
                        command.ExecuteNonQuery();
                    }
                }
            }
            return connection;
        }
    }

    internal static class SqlHelper
    {
        /// <summary>
        /// Runs a statement whose values are the parameters @p0, @p1... in order.
        /// </summary>
        public static int execute(this ISqlConnectionDB db, string sql, params object[] valores)
        {
            using (var connection = db.getConnection())
            using (var command = crearComando(connection, sql, valores))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static List<T> query<T>(this ISqlConnectionDB db, string sql, Func<SqliteDataReader, T> map, params object[] valores)
        {
            // All rows are mapped while the connection is still open. No rows gives an empty list.
            var lista = new List<T>();
            using (var connection = db.getConnection())
            using (var command = crearComando(connection, sql, valores))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    lista.Add(map(reader));
            }
            return lista;
        }

        public static string text(this SqliteDataReader reader, string columna)
        {
            var valor = reader[columna];
            // NULL gives null. Any other value becomes text in the invariant culture, so 1.5 reads
            // as "1.5" on any system.
            return valor is DBNull ? null : Convert.ToString(valor, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static SqliteCommand crearComando(SqliteConnection connection, string sql, object[] valores)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            // Values bind by position, and null becomes NULL: { "X", null } gives @p0 = 'X' and
            // @p1 = NULL.
            for (int i = 0; i < valores.Length; i++)
                command.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
            return command;
        }
    }
}
