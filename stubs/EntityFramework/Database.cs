// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// Database: the context's SQLite file (exists, create with the model's tables, delete), raw SQL on
// it, and the initializer that runs once per context type and database before first use.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Internal;
using System.Text.RegularExpressions;

namespace System.Data.Entity
{
    public class Database
    {
        private static readonly object InitializationLock = new object();
        // Initializer per context type; a registered null means none runs.
        private static readonly Dictionary<Type, Action<DbContext>> Initializers = new Dictionary<Type, Action<DbContext>>();
        private static readonly HashSet<string> InitializedDatabases = new HashSet<string>();

        private readonly DbContext _context;

        internal Database(DbContext context)
        {
            _context = context;
        }

        /// <summary>The SQLite connection of the context (closed unless the caller opens it).</summary>
        public DbConnection Connection => _context.InternalConnection;

        /// <summary>True when the database file exists and holds tables.</summary>
        public bool Exists() => SqliteFiles.Exists(Connection);

        /// <summary>Creates the file with a table for each entity type; fails if the database exists.</summary>
        public void Create()
        {
            if (Exists())
            {
                throw new InvalidOperationException(string.Format(
                    "Database '{0}' cannot be created because it already exists.", SqliteFiles.PathOf(Connection)));
            }
            SqliteStore.EnsureSchema(Connection, _context.Model);
        }

        public bool Delete() => SqliteFiles.Delete(Connection);

        /// <summary>Opens the connection and begins a transaction that SaveChanges writes in until it is disposed.</summary>
        public DbContextTransaction BeginTransaction()
        {
            InitializeIfNeeded(_context);
            var closer = SqliteFiles.Open(Connection);
            _context.CurrentTransaction = Connection.BeginTransaction();
            return new DbContextTransaction(_context, closer);
        }

        /// <summary>
        /// Runs the SQL on the context's database. Parameters are DbParameters named in the SQL, or
        /// plain values written in the SQL as {0}, {1}, ...
        /// </summary>
        public int ExecuteSqlCommand(string sql, params object[] parameters)
        {
            var connection = Connection;
            using (SqliteFiles.Open(connection))
            using (var command = connection.CreateCommand())
            {
                var values = parameters ?? new object[0];
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] is DbParameter given)
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = given.ParameterName.StartsWith("@") ? given.ParameterName : "@" + given.ParameterName;
                        parameter.Value = given.Value ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        sql = Regex.Replace(sql, @"\{" + i + @"\}", "@p" + i);
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "@p" + i;
                        parameter.Value = SqliteStore.ToStore(values[i]);
                        command.Parameters.Add(parameter);
                    }
                }
                command.CommandText = sql;
                return command.ExecuteNonQuery();
            }
        }

        public static void SetInitializer<TContext>(IDatabaseInitializer<TContext> strategy) where TContext : DbContext
        {
            lock (InitializationLock)
            {
                Initializers[typeof(TContext)] = strategy == null ? null : new Action<DbContext>(c => strategy.InitializeDatabase((TContext)c));
            }
        }

        /// <summary>
        /// Runs the context type's initializer (by default: create the database if it does not
        /// exist) once for each database, before the context first reads or saves.
        /// </summary>
        internal static void InitializeIfNeeded(DbContext context)
        {
            if (context.SkipInitialization || context.Initializing) return;
            var key = context.GetType().FullName + "|" + context.InternalConnection.ConnectionString;
            lock (InitializationLock)
            {
                if (InitializedDatabases.Contains(key)) return;
                context.Initializing = true;
                try
                {
                    if (Initializers.TryGetValue(context.GetType(), out var initializer))
                    {
                        initializer?.Invoke(context);
                    }
                    else if (!context.Database.Exists())
                    {
                        context.Database.Create();
                    }
                    InitializedDatabases.Add(key);
                }
                finally
                {
                    context.Initializing = false;
                }
            }
        }
    }

    /// <summary>A transaction on the context's connection: uncommitted at Dispose, it is rolled back.</summary>
    public class DbContextTransaction : IDisposable
    {
        private readonly DbContext _context;
        private readonly IDisposable _closer;

        internal DbContextTransaction(DbContext context, IDisposable closer)
        {
            _context = context;
            _closer = closer;
        }

        public void Commit() => _context.CurrentTransaction.Commit();

        public void Dispose()
        {
            _context.CurrentTransaction.Dispose();
            _context.CurrentTransaction = null;
            _closer?.Dispose();
        }
    }

    public interface IDatabaseInitializer<in TContext> where TContext : DbContext
    {
        void InitializeDatabase(TContext context);
    }

    /// <summary>Creates and seeds the database only when it does not exist.</summary>
    public class CreateDatabaseIfNotExists<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
    {
        public virtual void InitializeDatabase(TContext context)
        {
            if (context.Database.Exists()) return;
            context.Database.Create();
            Seed(context);
            context.SaveChanges();
        }

        protected virtual void Seed(TContext context)
        {
        }
    }

    /// <summary>Deletes, recreates and seeds the database every time.</summary>
    public class DropCreateDatabaseAlways<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
    {
        public virtual void InitializeDatabase(TContext context)
        {
            context.Database.Delete();
            context.Database.Create();
            Seed(context);
            context.SaveChanges();
        }

        protected virtual void Seed(TContext context)
        {
        }
    }

    /// <summary>
    /// Brings the context's database up to the model through a DbMigrator of the migrations
    /// configuration (which also runs its Seed).
    /// </summary>
    public class MigrateDatabaseToLatestVersion<TContext, TMigrationsConfiguration> : IDatabaseInitializer<TContext>
        where TContext : DbContext
        where TMigrationsConfiguration : Migrations.DbMigrationsConfiguration<TContext>, new()
    {
        public virtual void InitializeDatabase(TContext context)
        {
            // The stand-in migrates the database the supplied context is connected to.
            new Migrations.DbMigrator(new TMigrationsConfiguration(), context).Update();
        }
    }
}
