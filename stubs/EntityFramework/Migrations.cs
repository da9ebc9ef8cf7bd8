// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// Migrations: the configuration with its Seed, the migrator (automatic migration: the tables and
// columns of the model that the database lacks are added, then Seed runs and is saved) and
// AddOrUpdate. Explicit migration classes are not run by the stand-in.
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Internal;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace System.Data.Entity.Migrations
{
    public class DbMigrationsConfiguration
    {
        public bool AutomaticMigrationsEnabled { get; set; }

        /// <summary>The database to migrate; by default the one the context type connects to.</summary>
        public DbConnectionInfo TargetDatabase { get; set; }

        public Type ContextType { get; set; }

        internal virtual void OnSeed(DbContext context)
        {
        }
    }

    public class DbMigrationsConfiguration<TContext> : DbMigrationsConfiguration where TContext : DbContext
    {
        public DbMigrationsConfiguration()
        {
            ContextType = typeof(TContext);
        }

        /// <summary>Runs after the database is brought up to the model; the migrator saves what it adds.</summary>
        protected virtual void Seed(TContext context)
        {
        }

        internal override void OnSeed(DbContext context) => Seed((TContext)context);
    }

    public class DbMigrator
    {
        private readonly DbMigrationsConfiguration _configuration;
        private readonly DbContext _suppliedContext;

        public DbMigrator(DbMigrationsConfiguration configuration) : this(configuration, null)
        {
        }

        internal DbMigrator(DbMigrationsConfiguration configuration, DbContext suppliedContext)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _suppliedContext = suppliedContext;
        }

        public DbMigrationsConfiguration Configuration => _configuration;

        /// <summary>Adds the model's missing tables and columns to the target database, then seeds it.</summary>
        public void Update()
        {
            var target = _configuration.TargetDatabase?.GetConnectionString()
                         ?? _suppliedContext?.InternalConnection.ConnectionString;
            var context = CreateContext(_configuration.ContextType, _suppliedContext);
            var created = !ReferenceEquals(context, _suppliedContext);
            try
            {
                if (created)
                {
                    context.SkipInitialization = true;
                    if (target != null) context.UseConnectionString(target);
                }
                SqliteStore.EnsureSchema(context.InternalConnection, context.Model);
                _configuration.OnSeed(context);
                context.SaveChanges();
            }
            finally
            {
                if (created) context.Dispose();
            }
        }

        // A new context of the type, as EF makes it: the default constructor, else the type's
        // IDbContextFactory in its assembly.
        private static DbContext CreateContext(Type contextType, DbContext supplied)
        {
            var constructor = contextType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor != null) return (DbContext)constructor.Invoke(null);
            var factoryInterface = typeof(IDbContextFactory<>).MakeGenericType(contextType);
            Type[] types;
            try
            {
                types = contextType.Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            var factoryType = types.FirstOrDefault(t => !t.IsAbstract && factoryInterface.IsAssignableFrom(t));
            if (factoryType != null)
            {
                var factory = Activator.CreateInstance(factoryType, true);
                return (DbContext)factoryInterface.GetMethod("Create").Invoke(factory, null);
            }
            if (supplied != null) return supplied;
            throw new InvalidOperationException(string.Format(
                "The target context '{0}' is not constructible. Add a default constructor or provide an implementation of IDbContextFactory.",
                contextType.FullName));
        }
    }

    public static class DbSetMigrationsExtensions
    {
        /// <summary>Adds each entity, or copies its values onto the stored entity with the same key.</summary>
        public static void AddOrUpdate<TEntity>(this DbSet<TEntity> set, params TEntity[] entities) where TEntity : class
        {
            AddOrUpdate(set, (string[])null, entities);
        }

        /// <summary>Adds each entity, or copies its values onto the stored entity whose identifier properties match.</summary>
        public static void AddOrUpdate<TEntity>(this DbSet<TEntity> set, Expression<Func<TEntity, object>> identifierExpression, params TEntity[] entities) where TEntity : class
        {
            AddOrUpdate(set, ExpressionPaths.PropertyNames(identifierExpression.Body), entities);
        }

        private static void AddOrUpdate<TEntity>(DbSet<TEntity> set, string[] identifiers, TEntity[] entities) where TEntity : class
        {
            var context = set.QueryProvider.Context;
            Database.InitializeIfNeeded(context);
            context.StateManager.AddOrUpdate(typeof(TEntity), identifiers, entities);
        }
    }
}

namespace System.Data.Entity.Migrations.Infrastructure
{
    public interface IMigrationMetadata
    {
        string Id { get; }

        string Source { get; }

        string Target { get; }
    }
}
