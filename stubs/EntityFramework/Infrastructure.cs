// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// Entity states, the change tracker and its entries, the ObjectContext view used for deletes,
// context factories, connection infos and the update exceptions.
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity.Internal;
using System.Linq;

namespace System.Data.Entity
{
    [Flags]
    public enum EntityState
    {
        Detached = 1,
        Unchanged = 2,
        Added = 4,
        Deleted = 8,
        Modified = 16
    }
}

namespace System.Data.Entity.Infrastructure
{
    public class DbChangeTracker
    {
        private readonly DbContext _context;

        internal DbChangeTracker(DbContext context)
        {
            _context = context;
        }

        /// <summary>Compares tracked entities with their values as read, and adds the new entities their navigations reach.</summary>
        public void DetectChanges() => _context.StateManager.DetectChanges();

        public IEnumerable<DbEntityEntry<TEntity>> Entries<TEntity>() where TEntity : class
        {
            _context.StateManager.DetectChanges();
            return _context.StateManager.Entries
                .Where(e => e.Entity is TEntity)
                .Select(e => new DbEntityEntry<TEntity>(_context, (TEntity)e.Entity))
                .ToList();
        }
    }

    public class DbEntityEntry<TEntity> where TEntity : class
    {
        private readonly DbContext _context;

        internal DbEntityEntry(DbContext context, TEntity entity)
        {
            _context = context;
            Entity = entity;
        }

        public TEntity Entity { get; }

        public EntityState State
        {
            get => _context.StateManager.StateOf(Entity);
            set => _context.StateManager.SetState(Entity, value);
        }
    }

    public interface IObjectContextAdapter
    {
        Core.Objects.ObjectContext ObjectContext { get; }
    }

    public interface IDbContextFactory<out TContext> where TContext : DbContext
    {
        TContext Create();
    }

    /// <summary>A database named by a connection string name in the config, or by a connection string and provider.</summary>
    public class DbConnectionInfo
    {
        private readonly string _connectionName;
        private readonly string _connectionString;

        public DbConnectionInfo(string connectionName)
        {
            _connectionName = connectionName ?? throw new ArgumentNullException(nameof(connectionName));
        }

        public DbConnectionInfo(string connectionString, string providerInvariantName)
        {
            _connectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
            ProviderInvariantName = providerInvariantName;
        }

        internal string ProviderInvariantName { get; }

        internal string GetConnectionString()
        {
            if (_connectionString != null) return _connectionString;
            var setting = ConfigurationManager.ConnectionStrings[_connectionName];
            if (setting == null)
            {
                throw new InvalidOperationException(string.Format(
                    "No connection string named '{0}' could be found in the application config file.", _connectionName));
            }
            return setting.ConnectionString;
        }
    }

    public class DbUpdateException : DataException
    {
        public DbUpdateException()
        {
        }

        public DbUpdateException(string message) : base(message)
        {
        }

        public DbUpdateException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class DbUpdateConcurrencyException : DbUpdateException
    {
        public DbUpdateConcurrencyException()
        {
        }

        public DbUpdateConcurrencyException(string message) : base(message)
        {
        }

        public DbUpdateConcurrencyException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace System.Data.Entity.Core.Objects
{
    /// <summary>The ObjectContext view of a DbContext: the deletes callers make through it.</summary>
    public class ObjectContext
    {
        private readonly DbContext _context;

        internal ObjectContext(DbContext context)
        {
            _context = context;
        }

        public virtual void DeleteObject(object entity) => _context.StateManager.Remove(entity);
    }
}
