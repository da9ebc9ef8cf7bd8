// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// The SQLite side: which file a connection string names, the tables of a model, how property values
// are stored and read back, and the SQL the state manager runs.
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.Entity.Internal
{
    internal static class ConnectionStrings
    {
        /// <summary>
        /// As EF reads a context's nameOrConnectionString: "name=X" must be in the config, a string
        /// with '=' is a connection string, another string is a config name if there is one, else a
        /// database name for the default connection factory. No string means the context type's name.
        /// </summary>
        public static string Resolve(string nameOrConnectionString, Type contextType)
        {
            if (nameOrConnectionString == null)
            {
                var conventional = ConfigurationManager.ConnectionStrings[contextType.FullName] ?? ConfigurationManager.ConnectionStrings[contextType.Name];
                return conventional?.ConnectionString ?? FromFactory(contextType.FullName);
            }
            var text = nameOrConnectionString.Trim();
            if (text.StartsWith("name=", StringComparison.OrdinalIgnoreCase))
            {
                var name = text.Substring(5).Trim();
                var named = ConfigurationManager.ConnectionStrings[name];
                if (named == null)
                {
                    throw new InvalidOperationException(string.Format(
                        "No connection string named '{0}' could be found in the application config file.", name));
                }
                return named.ConnectionString;
            }
            if (text.Contains("=")) return text;
            return ConfigurationManager.ConnectionStrings[text]?.ConnectionString ?? FromFactory(text);
        }

        private static string FromFactory(string databaseName)
        {
            using (var connection = DbConfiguration.DefaultConnectionFactory.CreateConnection(databaseName))
            {
                return connection.ConnectionString;
            }
        }
    }

    /// <summary>By database name: the file name.sqlite in |DataDirectory|.</summary>
    internal sealed class SqliteFileConnectionFactory : IDbConnectionFactory
    {
        public static readonly SqliteFileConnectionFactory Instance = new SqliteFileConnectionFactory();

        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return SqliteFiles.CreateConnection(nameOrConnectionString.Contains("=")
                ? nameOrConnectionString
                : "Data Source=|DataDirectory|" + nameOrConnectionString + ".sqlite");
        }
    }

    internal static class SqliteFiles
    {
        private static readonly string[] DataSourceKeys = { "Data Source", "DataSource", "Filename", "AttachDbFilename" };

        /// <summary>A SQLite connection to the file the connection string's data source names.</summary>
        public static DbConnection CreateConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ["Data Source"] = FilePath(connectionString) };
            return new SqliteConnection(builder.ConnectionString);
        }

        public static string PathOf(DbConnection connection) => FilePath(connection.ConnectionString);

        // The data source as a full path: |DataDirectory| expanded, Windows separators turned into this system's.
        private static string FilePath(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object source = null;
            foreach (var key in DataSourceKeys)
            {
                if (builder.TryGetValue(key, out source)) break;
            }
            var path = source?.ToString();
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("The connection string names no data source: " + connectionString);
            }
            const string dataDirectory = "|DataDirectory|";
            if (path.StartsWith(dataDirectory, StringComparison.OrdinalIgnoreCase))
            {
                var directory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(directory)) directory = AppDomain.CurrentDomain.BaseDirectory;
                path = Path.Combine(directory, path.Substring(dataDirectory.Length).TrimStart('\\', '/'));
            }
            if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
            return path == ":memory:" ? path : Path.GetFullPath(path);
        }

        /// <summary>Opens the connection if it is closed; disposing closes it again in that case.</summary>
        public static IDisposable Open(DbConnection connection)
        {
            if (connection.State == ConnectionState.Open) return null;
            connection.Open();
            return new Closer(connection);
        }

        public static bool Exists(DbConnection connection)
        {
            if (!File.Exists(PathOf(connection))) return false;
            using (Open(connection))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
            }
        }

        public static bool Delete(DbConnection connection)
        {
            var path = PathOf(connection);
            if (!File.Exists(path)) return false;
            connection.Close();
            File.Delete(path);
            if (File.Exists(path + "-journal")) File.Delete(path + "-journal");
            return true;
        }

        private sealed class Closer : IDisposable
        {
            private readonly DbConnection _connection;

            public Closer(DbConnection connection)
            {
                _connection = connection;
            }

            public void Dispose() => _connection.Close();
        }
    }

    internal static class SqliteStore
    {
        /// <summary>
        /// The declared column type of a property type; Mono.Data.Sqlite reads a column back as the
        /// CLR type its declared type names (int as Int32, as SQL Server does). Null: not a column.
        /// </summary>
        public static string StoreTypeOf(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) type = Enum.GetUnderlyingType(type);
            if (type == typeof(Guid)) return "uniqueidentifier";
            if (type == typeof(byte[])) return "blob";
            if (type == typeof(DateTimeOffset)) return "nvarchar";
            if (type == typeof(TimeSpan)) return "bigint";
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return "bit";
                case TypeCode.Byte: return "tinyint";
                case TypeCode.SByte:
                case TypeCode.Int16: return "smallint";
                case TypeCode.UInt16:
                case TypeCode.Int32: return "int";
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64: return "bigint";
                case TypeCode.Single: return "real";
                case TypeCode.Double: return "float";
                case TypeCode.Decimal: return "decimal";
                case TypeCode.Char:
                case TypeCode.String: return "nvarchar";
                case TypeCode.DateTime: return "datetime";
                default: return null;
            }
        }

        public static object ToStore(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                case Enum _: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case DateTimeOffset offset: return offset.ToString("o", CultureInfo.InvariantCulture);
                case TimeSpan span: return span.Ticks;
                case char c: return c.ToString();
                case ushort _:
                case uint _:
                case ulong _:
                case sbyte _: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                default: return value;
            }
        }

        public static object FromStore(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (underlying.IsInstanceOfType(value)) return value;
            if (underlying.IsEnum) return Enum.ToObject(underlying, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (underlying == typeof(Guid)) return value is byte[] bytes ? new Guid(bytes) : new Guid(value.ToString());
            if (underlying == typeof(DateTimeOffset)) return DateTimeOffset.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (underlying == typeof(TimeSpan)) return TimeSpan.FromTicks(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (underlying == typeof(DateTime) && value is string text) return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (underlying == typeof(byte[]) && value is string s) return Encoding.UTF8.GetBytes(s);
            if (underlying == typeof(char)) return value.ToString()[0];
            return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }

        public static string Quote(string name) => "[" + name + "]";

        /// <summary>Creates the tables of the model the file lacks, and adds the columns a table lacks.</summary>
        public static void EnsureSchema(DbConnection connection, ContextModel model)
        {
            var path = SqliteFiles.PathOf(connection);
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            using (SqliteFiles.Open(connection))
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var entity in model.Entities.Values)
                {
                    var existing = new List<string>();
                    using (var reader = Command(connection, transaction, "PRAGMA table_info(" + Quote(entity.Table) + ")").ExecuteReader())
                    {
                        while (reader.Read()) existing.Add(reader.GetString(1));
                    }
                    if (existing.Count == 0)
                    {
                        Command(connection, transaction, CreateTable(entity)).ExecuteNonQuery();
                        if (entity.IdentityKey)
                        {
                            // The key is given on insert as SQL Server's IDENTITY gives it, and stays
                            // an "int" column so that it reads back as Int32.
                            var key = Quote(entity.Key[0].Name);
                            var table = Quote(entity.Table);
                            Command(connection, transaction, string.Format(
                                "CREATE TRIGGER {0} AFTER INSERT ON {1} FOR EACH ROW WHEN NEW.{2} IS NULL BEGIN " +
                                "UPDATE {1} SET {2} = (SELECT IFNULL(MAX({2}), 0) + 1 FROM {1}) WHERE rowid = NEW.rowid; END",
                                Quote(entity.Table + "_Identity"), table, key)).ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        foreach (var column in entity.Columns.Where(c => !existing.Contains(c.Name, StringComparer.OrdinalIgnoreCase)))
                        {
                            Command(connection, transaction, string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}",
                                Quote(entity.Table), Quote(column.Name), column.StoreType)).ExecuteNonQuery();
                        }
                    }
                }
                transaction.Commit();
            }
        }

        private static string CreateTable(EntityModel entity)
        {
            var definitions = entity.Columns.Select(c =>
            {
                var definition = Quote(c.Name) + " " + c.StoreType;
                if (entity.Key.Contains(c))
                {
                    if (entity.Key.Length == 1) definition += entity.IdentityKey ? " PRIMARY KEY" : " NOT NULL PRIMARY KEY";
                    else definition += " NOT NULL";
                }
                return definition;
            }).ToList();
            if (entity.Key.Length > 1)
            {
                definitions.Add("PRIMARY KEY (" + string.Join(", ", entity.Key.Select(k => Quote(k.Name))) + ")");
            }
            return "CREATE TABLE " + Quote(entity.Table) + " (" + string.Join(", ", definitions) + ")";
        }

        public static DbCommand Command(DbConnection connection, DbTransaction transaction, string sql, IList<object> arguments = null)
        {
            var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = sql;
            for (int i = 0; arguments != null && i < arguments.Count; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = ToStore(arguments[i]);
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>"[a] = @pN AND ..." for one key, adding its values to the arguments.</summary>
        public static string Match(ColumnMap[] columns, IList<object> values, List<object> arguments)
        {
            return string.Join(" AND ", columns.Select((c, i) =>
            {
                if (values[i] == null) return Quote(c.Name) + " IS NULL";
                arguments.Add(values[i]);
                return Quote(c.Name) + " = @p" + (arguments.Count - 1);
            }));
        }

        /// <summary>The rows of the entity's table that match the filter, each value read as its column's CLR type.</summary>
        public static List<object[]> Select(DbConnection connection, EntityModel entity, string where, IList<object> arguments)
        {
            var sql = "SELECT " + string.Join(", ", entity.Columns.Select(c => Quote(c.Name))) + " FROM " + Quote(entity.Table)
                      + (where == null ? "" : " WHERE " + where);
            var rows = new List<object[]>();
            using (SqliteFiles.Open(connection))
            using (var command = Command(connection, null, sql, arguments))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[entity.Columns.Count];
                    for (int i = 0; i < row.Length; i++) row[i] = FromStore(reader.GetValue(i), entity.Columns[i].ClrType);
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
