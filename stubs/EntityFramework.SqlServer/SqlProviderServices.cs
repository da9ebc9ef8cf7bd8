// Stand-in for EF6's SQL Server provider (EntityFramework.SqlServer.dll), with SQL Server not here:
// the provider instance the contexts read so that the assembly is referenced. The EntityFramework
// stand-in keeps every context in a SQLite file, so this provider serves no query.
using System.Data.Entity.Core.Common;

namespace System.Data.Entity.SqlServer
{
    public sealed class SqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "System.Data.SqlClient";

        private SqlProviderServices()
        {
        }

        public static SqlProviderServices Instance { get; } = new SqlProviderServices();
    }
}
