// Stand-in for EF6's SQL Server Compact provider (EntityFramework.SqlServerCompact.dll), with SQL
// Server Compact not here: the provider instance 011's DbConfiguration registers. The
// EntityFramework stand-in keeps every context in a SQLite file, so this provider serves no query.
using System.Data.Entity.Core.Common;

namespace System.Data.Entity.SqlServerCompact
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "System.Data.SqlServerCe.4.0";

        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private SqlCeProviderServices()
        {
        }
    }
}
