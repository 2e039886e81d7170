using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace ToolControlDatabase
{
    /// <summary>
    /// Opens the program's SQLite database.
    /// </summary>
    public static class DalFactory
    {
        /// <summary>
        /// Returns an unopened connection.
        /// </summary>
        public static DbConnection GetDbConnection(DbConnectionStringBuilder connectionString)
        {
            return new SqliteConnection(connectionString.ConnectionString);
        }

        /// <summary>
        /// Creates the tables of Schema.sql that do not exist yet.
        /// </summary>
        public static void CreateSchema(DbConnectionStringBuilder connectionString)
        {
            string sql;
            using (var stream = typeof(DalFactory).Assembly.GetManifestResourceStream("ToolControlDatabase.Schema.sql"))
            {
                using (var reader = new StreamReader(stream))
                {
                    sql = reader.ReadToEnd();
                }
            }
            using (var connection = GetDbConnection(connectionString))
            {
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
