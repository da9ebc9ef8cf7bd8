/*
 * Registers SQL Server Compact 4.0 with Entity Framework as provider factory, provider services
 * and default connection factory, all under one invariant name.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlServerCe;
using System.Data.Entity.Core.Common;
using System.Data.Entity.SqlServerCompact;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    /// A Db Configuration
    /// </summary>
    public class UnifiedSignatureClientDbConfiguration : DbConfiguration
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UnifiedSignatureClientDbConfiguration()
        {
            SetProviderFactory("System.Data.SqlServerCe.4.0", SqlCeProviderFactory.Instance);
            // The invariant name must match the factory registered above so Entity Framework pairs
            // the SQL Compact connections with these services.
            SetProviderServices("System.Data.SqlServerCe.4.0",
                (DbProviderServices)SqlCeProviderServices.Instance);
            // Contexts created without an explicit connection string get SQL Compact 4.0
            // connections.
            SetDefaultConnectionFactory(new SqlCeConnectionFactory("System.Data.SqlServerCe.4.0"));
        }
    }
}
