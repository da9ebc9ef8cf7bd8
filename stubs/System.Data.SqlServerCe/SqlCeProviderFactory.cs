// Stand-in for the SQL Server Compact 4.0 ADO.NET provider (System.Data.SqlServerCe.dll), with SQL
// Server Compact not here: the provider factory 011's DbConfiguration registers. Its connections,
// commands and parameters are Mono.Data.Sqlite's, as the EntityFramework stand-in keeps each
// database in a SQLite file.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        private SqlCeProviderFactory()
        {
        }

        public override DbConnection CreateConnection() => SqliteFactory.Instance.CreateConnection();

        public override DbCommand CreateCommand() => SqliteFactory.Instance.CreateCommand();

        public override DbParameter CreateParameter() => SqliteFactory.Instance.CreateParameter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => SqliteFactory.Instance.CreateConnectionStringBuilder();
    }
}
