// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// The model of a context type, built once: an entity type for each set and each type a navigation
// reaches; its scalar properties are columns, its key comes from HasKey, [Key] or the Id
// convention, and each navigation is a relationship with a foreign key (a property found by
// HasForeignKey, [ForeignKey] or the naming convention, else a column of its own).
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace System.Data.Entity.Internal
{
    /// <summary>What OnModelCreating said about one entity type.</summary>
    internal sealed class EntityConfig
    {
        public EntityConfig(Type clrType)
        {
            ClrType = clrType;
        }

        public Type ClrType { get; }
        public string[] KeyNames { get; set; }
        public List<NavigationConfig> Navigations { get; } = new List<NavigationConfig>();

        public NavigationConfig Navigation(string name, bool isCollection)
        {
            var navigation = Navigations.FirstOrDefault(n => n.Name == name);
            if (navigation == null)
            {
                navigation = new NavigationConfig { Name = name, IsCollection = isCollection };
                Navigations.Add(navigation);
            }
            return navigation;
        }
    }

    internal sealed class NavigationConfig
    {
        public string Name;
        public bool IsCollection;
        public bool? Required;
        public bool NoInverse;
        public string[] ForeignKey;
        public bool? Cascade;
    }

    internal static class ExpressionPaths
    {
        /// <summary>The property names of x => x.P, x => (object)x.P or x => new { x.P, x.Q }.</summary>
        public static string[] PropertyNames(Expression body)
        {
            body = StripConvert(body);
            if (body is NewExpression created)
            {
                return created.Arguments.Select(a => ((MemberExpression)StripConvert(a)).Member.Name).ToArray();
            }
            if (body is MemberExpression member && member.Expression is ParameterExpression)
            {
                return new[] { member.Member.Name };
            }
            throw new ArgumentException("The expression must name a property of the entity: " + body);
        }

        /// <summary>The dotted path of x => x.A.B or x => x.Items.Select(i => i.B).</summary>
        public static string IncludePath(Expression body)
        {
            body = StripConvert(body);
            if (body is ParameterExpression) return null;
            if (body is MemberExpression member)
            {
                var head = IncludePath(member.Expression);
                return head == null ? member.Member.Name : head + "." + member.Member.Name;
            }
            if (body is MethodCallExpression call && call.Method.Name == "Select" && call.Arguments.Count == 2)
            {
                var head = IncludePath(call.Arguments[0]);
                var tail = IncludePath(((LambdaExpression)StripQuote(call.Arguments[1])).Body);
                return head + "." + tail;
            }
            throw new ArgumentException("The Include path expression must refer to a navigation property defined on the type: " + body);
        }

        private static Expression StripConvert(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked) e = ((UnaryExpression)e).Operand;
            return e;
        }

        private static Expression StripQuote(Expression e) => e.NodeType == ExpressionType.Quote ? ((UnaryExpression)e).Operand : e;
    }

    internal sealed class ColumnMap
    {
        public int Index;
        public string Name;
        public PropertyInfo Property;   // null for a foreign-key column no property holds
        public Type ClrType;
        public string StoreType;

        public bool IsNullable => !ClrType.IsValueType || Nullable.GetUnderlyingType(ClrType) != null;
    }

    internal sealed class Relationship
    {
        public EntityModel Principal;
        public EntityModel Dependent;
        public PropertyInfo Collection;   // on the principal, may be null
        public PropertyInfo Reference;    // on the dependent, may be null
        public ColumnMap[] ForeignKey;    // columns of the dependent, one for each key column of the principal
        public bool Required;
        public bool Cascade;
    }

    internal sealed class EntityModel
    {
        public Type ClrType;
        public string Table;
        public List<ColumnMap> Columns = new List<ColumnMap>();
        public ColumnMap[] Key;
        public bool IdentityKey;          // an integer key the database assigns
        public bool GeneratedGuidKey;     // a Guid key marked store-generated: a new Guid when empty
        public List<Relationship> AsPrincipal = new List<Relationship>();
        public List<Relationship> AsDependent = new List<Relationship>();

        public ColumnMap Column(string propertyName) => Columns.FirstOrDefault(c => c.Property != null && c.Property.Name == propertyName);
    }

    internal sealed class ContextModel
    {
        private static readonly Dictionary<Type, ContextModel> Models = new Dictionary<Type, ContextModel>();

        public readonly Dictionary<Type, EntityModel> Entities = new Dictionary<Type, EntityModel>();

        public static ContextModel For(DbContext context)
        {
            lock (Models)
            {
                if (!Models.TryGetValue(context.GetType(), out var model))
                {
                    var builder = new DbModelBuilder();
                    context.CallOnModelCreating(builder);
                    model = new ContextModel(context.GetType(), builder);
                    Models.Add(context.GetType(), model);
                }
                return model;
            }
        }

        /// <summary>The entity type of a CLR type (or of its nearest base that is one).</summary>
        public EntityModel Find(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (Entities.TryGetValue(t, out var entity)) return entity;
            }
            throw new InvalidOperationException(string.Format("The entity type {0} is not part of the model for the current context.", type.Name));
        }

        private ContextModel(Type contextType, DbModelBuilder builder)
        {
            // Entity types: the sets and configured types, then every type a navigation reaches that has a key.
            var required = contextType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                .Select(p => p.PropertyType.GetGenericArguments()[0])
                .Concat(builder.Entities.Keys)
                .Distinct()
                .ToList();
            var pending = new Queue<Type>(required);
            while (pending.Count > 0)
            {
                var type = pending.Dequeue();
                if (Entities.ContainsKey(type)) continue;
                builder.Entities.TryGetValue(type, out var config);
                var key = FindKey(type, config);
                if (key == null)
                {
                    if (required.Contains(type))
                    {
                        throw new InvalidOperationException(string.Format(
                            "EntityType '{0}' has no key defined. Define the key for this EntityType.", type.Name));
                    }
                    continue;
                }
                Entities.Add(type, NewEntity(type, key));
                foreach (var property in MappedProperties(type))
                {
                    var target = NavigationTarget(property.PropertyType, out _);
                    if (target != null) pending.Enqueue(target);
                }
            }
            foreach (var entity in Entities.Values.ToList()) AddRelationships(entity, builder);
            AddConventionRelationships();
        }

        private static EntityModel NewEntity(Type type, PropertyInfo[] key)
        {
            var table = type.GetCustomAttribute<TableAttribute>()?.Name ?? Pluralize(type.Name);
            var entity = new EntityModel { ClrType = type, Table = table };
            foreach (var property in key.Concat(MappedProperties(type).Where(p => key.All(k => k.Name != p.Name))))
            {
                var storeType = SqliteStore.StoreTypeOf(property.PropertyType);
                if (storeType == null || property.GetSetMethod(true) == null) continue;
                entity.Columns.Add(new ColumnMap
                {
                    Index = entity.Columns.Count,
                    Name = property.GetCustomAttribute<ColumnAttribute>()?.Name ?? property.Name,
                    Property = property,
                    ClrType = property.PropertyType,
                    StoreType = storeType
                });
            }
            entity.Key = key.Select(p => entity.Column(p.Name)).ToArray();
            var generated = key.Length == 1 ? key[0].GetCustomAttribute<DatabaseGeneratedAttribute>()?.DatabaseGeneratedOption : null;
            var keyType = key[0].PropertyType;
            entity.IdentityKey = key.Length == 1 && generated != DatabaseGeneratedOption.None
                                 && (keyType == typeof(int) || keyType == typeof(long) || keyType == typeof(short));
            entity.GeneratedGuidKey = key.Length == 1 && keyType == typeof(Guid) && generated == DatabaseGeneratedOption.Identity;
            return entity;
        }

        private void AddRelationships(EntityModel entity, DbModelBuilder builder)
        {
            builder.Entities.TryGetValue(entity.ClrType, out var config);
            // Fluent collections: this type is the principal.
            foreach (var navigation in config?.Navigations.Where(n => n.IsCollection) ?? Enumerable.Empty<NavigationConfig>())
            {
                var collection = PropertyOf(entity.ClrType, navigation.Name);
                var dependent = Find(NavigationTarget(collection.PropertyType, out _));
                AddRelationship(entity, dependent, collection, null, navigation.ForeignKey, navigation.Required, navigation.Cascade);
            }
            // Fluent required references: this type is the dependent.
            foreach (var navigation in config?.Navigations.Where(n => !n.IsCollection) ?? Enumerable.Empty<NavigationConfig>())
            {
                var reference = PropertyOf(entity.ClrType, navigation.Name);
                var principal = Find(reference.PropertyType);
                var inverse = navigation.NoInverse ? null : InverseCollection(principal, entity, reference);
                AddRelationship(principal, entity, inverse, reference, navigation.ForeignKey, true, navigation.Cascade);
            }
        }

        // Navigations already paired into a relationship, as "owner type/property".
        private readonly HashSet<string> _used = new HashSet<string>();

        private static string NavigationKey(EntityModel owner, PropertyInfo navigation) => owner.ClrType.FullName + "/" + navigation.Name;

        private void AddRelationship(EntityModel principal, EntityModel dependent, PropertyInfo collection, PropertyInfo reference,
                                     string[] foreignKeyNames, bool? required, bool? cascade)
        {
            if (collection != null) _used.Add(NavigationKey(principal, collection));
            if (reference != null) _used.Add(NavigationKey(dependent, reference));
            ColumnMap[] foreignKey = null;
            if (foreignKeyNames != null)
            {
                foreignKey = foreignKeyNames.Select(n => dependent.Column(n)
                    ?? throw new InvalidOperationException(string.Format("The foreign key '{0}' is not a property of '{1}'.", n, dependent.ClrType.Name))).ToArray();
            }
            else if (reference != null)
            {
                var names = reference.GetCustomAttribute<ForeignKeyAttribute>()?.Name.Split(',').Select(n => n.Trim()).ToArray();
                if (names == null)
                {
                    var marked = dependent.Columns.Where(c => c.Property?.GetCustomAttribute<ForeignKeyAttribute>()?.Name == reference.Name)
                        .OrderBy(c => c.Property.GetCustomAttribute<ColumnAttribute>()?.Order ?? 0).ToArray();
                    if (marked.Length > 0) names = marked.Select(c => c.Property.Name).ToArray();
                }
                foreignKey = names?.Select(n => dependent.Column(n)).ToArray()
                             ?? ConventionalForeignKey(dependent, principal, reference.Name)
                             ?? ConventionalForeignKey(dependent, principal, principal.ClrType.Name);
            }
            else
            {
                foreignKey = ConventionalForeignKey(dependent, principal, principal.ClrType.Name);
            }
            if (foreignKey == null)
            {
                // A column of its own, named as EF names an independent association.
                var prefix = reference?.Name ?? principal.ClrType.Name;
                foreignKey = principal.Key.Select(k =>
                {
                    var name = prefix + "_" + k.Name;
                    for (int i = 1; dependent.Columns.Any(c => c.Name == name); i++) name = prefix + "_" + k.Name + i;
                    var type = k.ClrType.IsValueType && Nullable.GetUnderlyingType(k.ClrType) == null
                        ? typeof(Nullable<>).MakeGenericType(k.ClrType) : k.ClrType;
                    var column = new ColumnMap { Index = dependent.Columns.Count, Name = name, ClrType = type, StoreType = k.StoreType };
                    dependent.Columns.Add(column);
                    return column;
                }).ToArray();
            }
            var isRequired = required ?? ((reference?.GetCustomAttribute<RequiredAttribute>() != null) || foreignKey.Any(c => c.Property != null && !c.IsNullable));
            var relationship = new Relationship
            {
                Principal = principal,
                Dependent = dependent,
                Collection = collection,
                Reference = reference,
                ForeignKey = foreignKey,
                Required = isRequired,
                Cascade = cascade ?? isRequired
            };
            principal.AsPrincipal.Add(relationship);
            dependent.AsDependent.Add(relationship);
        }

        /// <summary>Navigations no fluent call named, once every entity type has its fluent ones.</summary>
        private void AddConventionRelationships()
        {
            foreach (var dependent in Entities.Values.ToList())
            {
                foreach (var reference in MappedProperties(dependent.ClrType))
                {
                    var target = NavigationTarget(reference.PropertyType, out var isCollection);
                    if (target == null || isCollection || _used.Contains(NavigationKey(dependent, reference)) || !Entities.ContainsKey(target)) continue;
                    var principal = Entities[target];
                    AddRelationship(principal, dependent, InverseCollection(principal, dependent, reference), reference, null, null, null);
                }
            }
            foreach (var principal in Entities.Values.ToList())
            {
                foreach (var collection in MappedProperties(principal.ClrType))
                {
                    var target = NavigationTarget(collection.PropertyType, out var isCollection);
                    if (target == null || !isCollection || _used.Contains(NavigationKey(principal, collection)) || !Entities.ContainsKey(target)) continue;
                    AddRelationship(principal, Entities[target], collection, null, null, null, null);
                }
            }
        }

        // The principal's collection of the dependent type that pairs with the reference.
        private PropertyInfo InverseCollection(EntityModel principal, EntityModel dependent, PropertyInfo reference)
        {
            var named = reference.GetCustomAttribute<InversePropertyAttribute>()?.Property;
            var candidates = MappedProperties(principal.ClrType).Where(p =>
            {
                var target = NavigationTarget(p.PropertyType, out var isCollection);
                return isCollection && target != null && target.IsAssignableFrom(dependent.ClrType) && !_used.Contains(NavigationKey(principal, p))
                       && (named == null || p.Name == named);
            }).ToList();
            return candidates.Count == 1 ? candidates[0] : null;
        }

        // <navigation or principal type name><key property name>, for every key column of the principal.
        private static ColumnMap[] ConventionalForeignKey(EntityModel dependent, EntityModel principal, string prefix)
        {
            var columns = principal.Key.Select(k => dependent.Columns.FirstOrDefault(c =>
                c.Property != null && string.Equals(c.Property.Name, prefix + k.Property.Name, StringComparison.OrdinalIgnoreCase))).ToArray();
            return columns.All(c => c != null) ? columns : null;
        }

        private static PropertyInfo[] FindKey(Type type, EntityConfig config)
        {
            if (type.IsAbstract || type.IsInterface || type == typeof(string) || type.IsValueType) return null;
            var properties = MappedProperties(type).ToList();
            if (config?.KeyNames != null) return config.KeyNames.Select(n => PropertyOf(type, n)).ToArray();
            var keyed = properties.Where(p => p.GetCustomAttribute<KeyAttribute>() != null)
                .OrderBy(p => p.GetCustomAttribute<ColumnAttribute>()?.Order ?? 0).ToArray();
            if (keyed.Length > 0) return keyed;
            var byName = properties.FirstOrDefault(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase))
                         ?? properties.FirstOrDefault(p => string.Equals(p.Name, type.Name + "Id", StringComparison.OrdinalIgnoreCase));
            return byName != null && SqliteStore.StoreTypeOf(byName.PropertyType) != null ? new[] { byName } : null;
        }

        /// <summary>Public instance properties not marked [NotMapped]; a property hidden by a derived one is left out.</summary>
        public static IEnumerable<PropertyInfo> MappedProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<NotMappedAttribute>() == null)
                .GroupBy(p => p.Name)
                .Select(g => g.OrderByDescending(p => Depth(p.DeclaringType)).First());
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (var t = type; t != null; t = t.BaseType) depth++;
            return depth;
        }

        private static PropertyInfo PropertyOf(Type type, string name)
        {
            return MappedProperties(type).FirstOrDefault(p => p.Name == name)
                   ?? throw new InvalidOperationException(string.Format("'{0}' is not a mapped property of '{1}'.", name, type.Name));
        }

        /// <summary>The entity type a navigation property may point to: a class, or the element of an ICollection of classes.</summary>
        public static Type NavigationTarget(Type type, out bool isCollection)
        {
            isCollection = false;
            if (type == typeof(string) || type == typeof(byte[]) || type.IsValueType || SqliteStore.StoreTypeOf(type) != null) return null;
            var collection = (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ICollection<>) ? type : null)
                             ?? type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            if (collection != null)
            {
                var element = collection.GetGenericArguments()[0];
                if (!element.IsClass || element == typeof(string) || element == typeof(byte[])) return null;
                isCollection = true;
                return element;
            }
            if (!type.IsClass || type.IsArray || typeof(Delegate).IsAssignableFrom(type)) return null;
            // Framework classes (Version, object, ...) are not entities of the project.
            if (type == typeof(object) || (type.Namespace ?? "").StartsWith("System")) return null;
            return type;
        }

        private static string Pluralize(string name)
        {
            if (name.EndsWith("y") && name.Length > 1 && "aeiou".IndexOf(name[name.Length - 2]) < 0) return name.Substring(0, name.Length - 1) + "ies";
            if (name.EndsWith("s") || name.EndsWith("x") || name.EndsWith("z") || name.EndsWith("ch") || name.EndsWith("sh")) return name + "es";
            return name + "s";
        }
    }
}
