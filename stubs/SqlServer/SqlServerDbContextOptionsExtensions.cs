// Stand-in for Microsoft.EntityFrameworkCore.SqlServer: UseSqlServer hands the context on to SQLite
// (the connection string is a SQLite one, "Data Source=<file>"). A SQL Server database already holds
// its schema; here the first connection to a database file with no tables creates it from the model.
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerDbContextOptionsExtensions
    {
        public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString, Action<SqlServerDbContextOptionsBuilder> sqlServerOptionsAction = null)
        {
            return optionsBuilder.UseSqlite(connectionString, o => sqlServerOptionsAction?.Invoke(new SqlServerDbContextOptionsBuilder(o)))
                .AddInterceptors(new SchemaCreator());
        }
    }

    class SchemaCreator : DbConnectionInterceptor
    {
        public override void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData)
        {
            using var count = connection.CreateCommand();
            count.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table'";
            if ((long)count.ExecuteScalar() > 0 || eventData.Context == null) return;
            using var create = connection.CreateCommand();
            create.CommandText = eventData.Context.Database.GenerateCreateScript();
            create.ExecuteNonQuery();
        }

        public override Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
        {
            ConnectionOpened(connection, eventData);
            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.EntityFrameworkCore.Infrastructure
{
    public class SqlServerDbContextOptionsBuilder
    {
        private readonly SqliteDbContextOptionsBuilder _sqlite;

        public SqlServerDbContextOptionsBuilder(SqliteDbContextOptionsBuilder sqlite) => _sqlite = sqlite;

        public SqlServerDbContextOptionsBuilder CommandTimeout(int commandTimeout)
        {
            _sqlite.CommandTimeout(commandTimeout);
            return this;
        }
    }
}
