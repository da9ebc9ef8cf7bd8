// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// DbConfiguration with the provider registrations the project makes, the connection factories and
// the provider-services base class. Every context here works on SQLite, so the registered provider
// factory and services are kept but not used; the default connection factory names the file of a
// context given only a database name.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Internal;

namespace System.Data.Entity
{
    public class DbConfiguration
    {
        private static readonly object Lock = new object();
        private static DbConfiguration _current;

        private readonly Dictionary<string, DbProviderFactory> _providerFactories = new Dictionary<string, DbProviderFactory>();
        private readonly Dictionary<string, DbProviderServices> _providerServices = new Dictionary<string, DbProviderServices>();
        private IDbConnectionFactory _defaultConnectionFactory;

        protected internal DbConfiguration()
        {
        }

        /// <summary>Sets the configuration of this AppDomain; only one DbConfiguration type can be used in it.</summary>
        public static void SetConfiguration(DbConfiguration configuration)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));
            lock (Lock)
            {
                if (_current != null && _current.GetType() != configuration.GetType())
                {
                    throw new InvalidOperationException(string.Format(
                        "An instance of '{0}' was set but an instance of '{1}' is already in use. Only one DbConfiguration type can be used in an AppDomain.",
                        configuration.GetType().Name, _current.GetType().Name));
                }
                _current = configuration;
            }
        }

        protected internal void SetProviderFactory(string providerInvariantName, DbProviderFactory providerFactory)
        {
            _providerFactories[providerInvariantName] = providerFactory;
        }

        protected internal void SetProviderServices(string providerInvariantName, DbProviderServices provider)
        {
            _providerServices[providerInvariantName] = provider;
        }

        protected internal void SetDefaultConnectionFactory(IDbConnectionFactory connectionFactory)
        {
            _defaultConnectionFactory = connectionFactory;
        }

        internal static IDbConnectionFactory DefaultConnectionFactory
        {
            get
            {
                lock (Lock)
                {
                    return _current?._defaultConnectionFactory ?? SqliteFileConnectionFactory.Instance;
                }
            }
        }
    }
}

namespace System.Data.Entity.Core.Common
{
    /// <summary>Base of the EF provider services (SQL Server, SQL Server Compact) that the project registers.</summary>
    public abstract class DbProviderServices
    {
        protected DbProviderServices()
        {
        }
    }
}

namespace System.Data.Entity.Infrastructure
{
    public interface IDbConnectionFactory
    {
        DbConnection CreateConnection(string nameOrConnectionString);
    }

    /// <summary>SQL Server Compact connections by database name: the file name.sdf in |DataDirectory| (a SQLite file here).</summary>
    public sealed class SqlCeConnectionFactory : IDbConnectionFactory
    {
        public SqlCeConnectionFactory(string providerInvariantName)
        {
            ProviderInvariantName = providerInvariantName;
        }

        public string ProviderInvariantName { get; }

        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return SqliteFiles.CreateConnection(nameOrConnectionString.Contains("=")
                ? nameOrConnectionString
                : "Data Source=|DataDirectory|" + nameOrConnectionString + ".sdf");
        }
    }
}
