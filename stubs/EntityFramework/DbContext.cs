// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// DbContext finds its connection from a name or a connection string, builds its model once per
// context type, runs the database initializer before first use, tracks the entities it loads or is
// given and writes them back in SaveChanges.
using System.Data.Common;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Internal;
using System.Reflection;

namespace System.Data.Entity
{
    public class DbContext : IDisposable, IObjectContextAdapter
    {
        private readonly string _nameOrConnectionString;
        private DbConnection _connection;
        private Database _database;
        private DbChangeTracker _changeTracker;
        private ObjectContext _objectContext;
        internal readonly StateManager StateManager;
        // Set on a context that a migrator works through: it must not run the initializer itself.
        internal bool SkipInitialization;
        internal bool Initializing;
        // The transaction begun through Database.BeginTransaction, until it is disposed.
        internal DbTransaction CurrentTransaction;

        /// <summary>By convention: the connection string named after the context type, else a database named so.</summary>
        protected DbContext() : this(null)
        {
        }

        public DbContext(string nameOrConnectionString)
        {
            _nameOrConnectionString = nameOrConnectionString;
            StateManager = new StateManager(this);
            // Every DbSet property with a setter gets its set, as EF does before the derived constructor runs.
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = property.PropertyType;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(DbSet<>) && property.GetSetMethod() != null)
                {
                    property.SetValue(this, Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null));
                }
            }
        }

        public Database Database => _database ?? (_database = new Database(this));

        public DbChangeTracker ChangeTracker => _changeTracker ?? (_changeTracker = new DbChangeTracker(this));

        ObjectContext IObjectContextAdapter.ObjectContext => _objectContext ?? (_objectContext = new ObjectContext(this));

        internal ContextModel Model => ContextModel.For(this);

        internal DbConnection InternalConnection
        {
            get
            {
                if (_connection == null)
                {
                    _connection = SqliteFiles.CreateConnection(
                        ConnectionStrings.Resolve(_nameOrConnectionString, GetType()));
                }
                return _connection;
            }
        }

        /// <summary>Points this context at another database (a migrator's target).</summary>
        internal void UseConnectionString(string connectionString)
        {
            _connection?.Dispose();
            _connection = SqliteFiles.CreateConnection(connectionString);
        }

        public DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            return new DbEntityEntry<TEntity>(this, entity);
        }

        public virtual int SaveChanges()
        {
            Database.InitializeIfNeeded(this);
            return StateManager.SaveChanges();
        }

        protected virtual void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }

        internal void CallOnModelCreating(DbModelBuilder modelBuilder) => OnModelCreating(modelBuilder);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connection?.Dispose();
                _connection = null;
            }
        }
    }
}
