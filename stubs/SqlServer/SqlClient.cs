// Stand-in for Microsoft.Data.SqlClient: SqlConnection and SqlCommand hand the raw SQL on to SQLite.
// SQL Server's sp_msforeachtable constraint switches turn SQLite's foreign-key checks off and on.
using Microsoft.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public class SqlConnection
    {
        internal readonly SqliteConnection Connection;

        public SqlConnection(string connectionString) => Connection = new SqliteConnection(connectionString);

        public void Open() => Connection.Open();

        public void Close() => Connection.Close();
    }

    public class SqlCommand
    {
        private readonly SqliteCommand _command;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            if (cmdText.StartsWith("EXEC sp_msforeachtable", StringComparison.OrdinalIgnoreCase))
                cmdText = cmdText.Contains("NOCHECK CONSTRAINT") ? "PRAGMA foreign_keys = OFF" : "PRAGMA foreign_keys = ON";
            _command = new SqliteCommand(cmdText, connection.Connection);
        }

        public int ExecuteNonQuery() => _command.ExecuteNonQuery();
    }
}
