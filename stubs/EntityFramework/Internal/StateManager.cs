// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// The entities a context tracks: read from its tables (with their reference navigations through
// the foreign keys, collections through the inverse when included), added, attached or removed;
// changes found by comparing with the values read; SaveChanges writes inserts (principals first,
// identity keys read back), updates and deletes (cascading as the relationships say) in one
// transaction.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.Data.Entity.Internal
{
    internal sealed class KeyValue : IEquatable<KeyValue>
    {
        public readonly object[] Values;

        public KeyValue(object[] values)
        {
            Values = values;
        }

        public bool Equals(KeyValue other) =>
            other != null && Values.Length == other.Values.Length && Values.Zip(other.Values, (a, b) => Equals(a, b)).All(x => x);

        public override bool Equals(object obj) => Equals(obj as KeyValue);

        public override int GetHashCode() => Values.Aggregate(17, (h, v) => h * 31 + (v?.GetHashCode() ?? 0));
    }

    internal sealed class ReferenceComparer : IEqualityComparer<object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();

        public new bool Equals(object x, object y) => ReferenceEquals(x, y);

        public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
    }

    internal sealed class EntityEntry
    {
        public readonly object Entity;
        public readonly EntityModel Model;
        public EntityState State;
        public object[] Original;                 // column values as read or last saved; null when never stored
        public readonly object[] Shadow;          // foreign-key columns no property holds
        public readonly Dictionary<Relationship, object> OriginalReferences = new Dictionary<Relationship, object>();
        public readonly Dictionary<Relationship, EntityEntry> Owners = new Dictionary<Relationship, EntityEntry>();
        public bool CascadeDeleted;
        public bool KeyStored;                    // the row is inserted in the running save: its identity key is known
        public KeyValue IndexedKey;

        public EntityEntry(object entity, EntityModel model, EntityState state)
        {
            Entity = entity;
            Model = model;
            State = state;
            Shadow = new object[model.Columns.Count];
        }

        public object Get(ColumnMap column) => column.Property != null ? column.Property.GetValue(Entity) : Shadow[column.Index];

        public void Set(ColumnMap column, object value)
        {
            if (column.Property != null) column.Property.SetValue(Entity, value);
            else Shadow[column.Index] = value;
        }

        public object[] Current => Model.Columns.Select(Get).ToArray();

        public KeyValue Key => new KeyValue(Model.Key.Select(c => SqliteStore.FromStore(Get(c), c.ClrType)).ToArray());

        // An identity key is known only once the row is inserted.
        public bool HasTemporaryKey => State == EntityState.Added && Model.IdentityKey && !KeyStored;

        public void AcceptValues()
        {
            Original = Current;
            foreach (var relationship in Model.AsDependent.Where(r => r.Reference != null))
            {
                OriginalReferences[relationship] = relationship.Reference.GetValue(Entity);
            }
        }
    }

    /// <summary>An identity map: the context's tracked entities, or those of one no-tracking query.</summary>
    internal sealed class Session
    {
        private readonly Dictionary<object, EntityEntry> _byEntity = new Dictionary<object, EntityEntry>(ReferenceComparer.Instance);
        private readonly Dictionary<EntityModel, Dictionary<KeyValue, EntityEntry>> _byKey = new Dictionary<EntityModel, Dictionary<KeyValue, EntityEntry>>();

        public ICollection<EntityEntry> Entries => _byEntity.Values;

        public EntityEntry Get(object entity) => entity != null && _byEntity.TryGetValue(entity, out var entry) ? entry : null;

        public EntityEntry Find(EntityModel model, KeyValue key) =>
            key != null && _byKey.TryGetValue(model, out var map) && map.TryGetValue(key, out var entry) ? entry : null;

        public void Track(EntityEntry entry)
        {
            _byEntity[entry.Entity] = entry;
            Index(entry);
        }

        public void Index(EntityEntry entry)
        {
            if (entry.HasTemporaryKey) return;
            if (!_byKey.TryGetValue(entry.Model, out var map)) _byKey[entry.Model] = map = new Dictionary<KeyValue, EntityEntry>();
            var key = entry.Key;
            if (map.ContainsKey(key)) return;
            map[key] = entry;
            entry.IndexedKey = key;
        }

        public void Forget(EntityEntry entry)
        {
            _byEntity.Remove(entry.Entity);
            Unindex(entry);
        }

        public void Unindex(EntityEntry entry)
        {
            if (entry.IndexedKey != null && _byKey.TryGetValue(entry.Model, out var map)
                && map.TryGetValue(entry.IndexedKey, out var indexed) && indexed == entry)
            {
                map.Remove(entry.IndexedKey);
            }
            entry.IndexedKey = null;
        }
    }

    internal sealed class StateManager
    {
        private readonly DbContext _context;
        private readonly Session _tracked = new Session();

        public StateManager(DbContext context)
        {
            _context = context;
        }

        private ContextModel Model => _context.Model;

        private DbConnection Connection => _context.InternalConnection;

        public List<EntityEntry> Entries => _tracked.Entries.ToList();

        // ---- Reading

        public IList Query(Type entityType, bool tracking, string[] includes)
        {
            var model = Model.Find(entityType);
            var session = tracking ? _tracked : new Session();
            var entries = Load(session, model, null, null);
            foreach (var path in includes) Include(session, entries, path);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entityType));
            foreach (var entry in entries) list.Add(entry.Entity);
            return list;
        }

        public object Find(Type entityType, object[] keyValues)
        {
            var model = Model.Find(entityType);
            if (keyValues == null || keyValues.Length != model.Key.Length)
            {
                throw new ArgumentException("The number of primary key values passed must match number of primary key values defined on the entity.", nameof(keyValues));
            }
            var key = new KeyValue(model.Key.Select((c, i) => SqliteStore.FromStore(keyValues[i], c.ClrType)).ToArray());
            var tracked = _tracked.Find(model, key);
            if (tracked != null) return tracked.State == EntityState.Deleted ? null : tracked.Entity;
            var arguments = new List<object>();
            var where = SqliteStore.Match(model.Key, key.Values, arguments);
            return Load(_tracked, model, where, arguments).FirstOrDefault()?.Entity;
        }

        /// <summary>Reads rows into the session (a row whose key is tracked gives the tracked entity) and links their navigations.</summary>
        private List<EntityEntry> Load(Session session, EntityModel model, string where, List<object> arguments)
        {
            var fresh = new List<EntityEntry>();
            var result = Materialize(session, model, where, arguments, fresh);
            fresh = LoadReferences(session, fresh);
            FixupCollections(session, fresh);
            return result;
        }

        private List<EntityEntry> Materialize(Session session, EntityModel model, string where, List<object> arguments, List<EntityEntry> fresh)
        {
            var result = new List<EntityEntry>();
            foreach (var row in SqliteStore.Select(Connection, model, where, arguments))
            {
                var key = new KeyValue(model.Key.Select(c => row[c.Index]).ToArray());
                var existing = session.Find(model, key);
                if (existing != null)
                {
                    result.Add(existing);
                    continue;
                }
                var entity = Activator.CreateInstance(model.ClrType, true);
                var entry = new EntityEntry(entity, model, EntityState.Unchanged) { Original = row };
                foreach (var column in model.Columns) entry.Set(column, row[column.Index]);
                session.Track(entry);
                result.Add(entry);
                fresh.Add(entry);
            }
            return result;
        }

        // Reference navigations of the new entities, through their foreign keys; returns the new
        // entities together with the principals read for them.
        private List<EntityEntry> LoadReferences(Session session, List<EntityEntry> fresh)
        {
            var all = new List<EntityEntry>(fresh);
            var pending = fresh;
            while (pending.Count > 0)
            {
                var next = new List<EntityEntry>();
                foreach (var group in pending.GroupBy(e => e.Model))
                {
                    foreach (var relationship in group.Key.AsDependent.Where(r => r.Reference != null))
                    {
                        var missing = group.Select(e => ForeignKeyOf(e, relationship))
                            .Where(k => k != null && session.Find(relationship.Principal, k) == null)
                            .Distinct().ToList();
                        foreach (var chunk in Chunks(missing))
                        {
                            var arguments = new List<object>();
                            var where = string.Join(" OR ", chunk.Select(k => "(" + SqliteStore.Match(relationship.Principal.Key, k.Values, arguments) + ")"));
                            Materialize(session, relationship.Principal, where, arguments, next);
                        }
                        foreach (var entry in group)
                        {
                            var principal = session.Find(relationship.Principal, ForeignKeyOf(entry, relationship));
                            if (principal == null || relationship.Reference.GetValue(entry.Entity) != null) continue;
                            relationship.Reference.SetValue(entry.Entity, principal.Entity);
                            entry.OriginalReferences[relationship] = principal.Entity;
                        }
                    }
                }
                all.AddRange(next);
                pending = next;
            }
            return all;
        }

        // Puts new dependents into their principals' collections, and tracked dependents into new principals'.
        private void FixupCollections(Session session, List<EntityEntry> fresh)
        {
            var relationships = fresh.Select(e => e.Model).Distinct()
                .SelectMany(m => m.AsDependent.Concat(m.AsPrincipal)).Where(r => r.Collection != null).Distinct();
            foreach (var relationship in relationships)
            {
                var dependents = session.Entries.Where(e => e.Model == relationship.Dependent)
                    .Select(e => new { Entry = e, Key = ForeignKeyOf(e, relationship) })
                    .Where(x => x.Key != null)
                    .ToLookup(x => x.Key, x => x.Entry);
                foreach (var principal in session.Entries.Where(e => e.Model == relationship.Principal && !e.HasTemporaryKey).ToList())
                {
                    var isFresh = fresh.Contains(principal);
                    foreach (var dependent in dependents[principal.Key])
                    {
                        if (isFresh || fresh.Contains(dependent)) AddToCollection(principal.Entity, relationship.Collection, dependent.Entity);
                    }
                }
            }
        }

        private void Include(Session session, List<EntityEntry> roots, string path)
        {
            IEnumerable<EntityEntry> current = roots;
            foreach (var segment in path.Split('.'))
            {
                var next = new List<EntityEntry>();
                foreach (var group in current.Distinct().GroupBy(e => e.Model))
                {
                    var reference = group.Key.AsDependent.FirstOrDefault(r => r.Reference?.Name == segment);
                    if (reference != null)
                    {
                        next.AddRange(group.Select(e => session.Get(reference.Reference.GetValue(e.Entity))).Where(p => p != null));
                        continue;
                    }
                    var collection = group.Key.AsPrincipal.FirstOrDefault(r => r.Collection?.Name == segment);
                    if (collection == null)
                    {
                        throw new InvalidOperationException(string.Format(
                            "A specified Include path is not valid. The EntityType '{0}' does not declare a navigation property with the name '{1}'.",
                            group.Key.ClrType.FullName, segment));
                    }
                    var keys = group.Where(e => !e.HasTemporaryKey).Select(e => e.Key).Distinct().ToList();
                    foreach (var chunk in Chunks(keys))
                    {
                        var arguments = new List<object>();
                        var where = string.Join(" OR ", chunk.Select(k => "(" + SqliteStore.Match(collection.ForeignKey, k.Values, arguments) + ")"));
                        next.AddRange(Load(session, collection.Dependent, where, arguments));
                    }
                    foreach (var entry in group)
                    {
                        if (collection.Collection.GetValue(entry.Entity) == null && collection.Collection.GetSetMethod(true) != null)
                        {
                            collection.Collection.SetValue(entry.Entity, NewCollection(collection.Collection.PropertyType));
                        }
                    }
                }
                current = next;
            }
        }

        private static IEnumerable<List<KeyValue>> Chunks(List<KeyValue> keys)
        {
            for (int i = 0; i < keys.Count; i += 200) yield return keys.Skip(i).Take(200).ToList();
        }

        private static KeyValue ForeignKeyOf(EntityEntry entry, Relationship relationship)
        {
            var values = new object[relationship.ForeignKey.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var value = entry.Get(relationship.ForeignKey[i]);
                if (value == null) return null;
                values[i] = SqliteStore.FromStore(value, relationship.Principal.Key[i].ClrType);
            }
            return new KeyValue(values);
        }

        // ---- Collections of navigations

        private static object NewCollection(Type type)
        {
            if (type.IsInterface || type.IsAbstract)
            {
                var element = ContextModel.NavigationTarget(type, out _);
                return Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            }
            return Activator.CreateInstance(type);
        }

        private static MethodInfo CollectionMethod(object collection, string name)
        {
            var element = ContextModel.NavigationTarget(collection.GetType(), out _);
            return typeof(ICollection<>).MakeGenericType(element).GetMethod(name);
        }

        private static void AddToCollection(object owner, PropertyInfo property, object item)
        {
            var collection = property.GetValue(owner);
            if (collection == null)
            {
                if (property.GetSetMethod(true) == null) return;
                collection = NewCollection(property.PropertyType);
                property.SetValue(owner, collection);
            }
            if (!(bool)CollectionMethod(collection, "Contains").Invoke(collection, new[] { item }))
            {
                CollectionMethod(collection, "Add").Invoke(collection, new[] { item });
            }
        }

        private static void RemoveFromCollection(object owner, PropertyInfo property, object item)
        {
            var collection = property.GetValue(owner);
            if (collection != null) CollectionMethod(collection, "Remove").Invoke(collection, new[] { item });
        }

        // ---- Tracking

        public void Add(object entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            var entry = _tracked.Get(entity);
            if (entry == null)
            {
                TrackGraph(entity, EntityState.Added);
                return;
            }
            _tracked.Unindex(entry);
            entry.State = EntityState.Added;
            _tracked.Index(entry);
        }

        public void Attach(object entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            var entry = _tracked.Get(entity);
            if (entry == null) TrackGraph(entity, EntityState.Unchanged);
            else if (entry.State != EntityState.Unchanged) SetState(entity, EntityState.Unchanged);
        }

        public void Remove(object entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            var entry = _tracked.Get(entity)
                ?? throw new InvalidOperationException("The object cannot be deleted because it was not found in the ObjectStateManager.");
            if (entry.State == EntityState.Added) Detach(entry);
            else entry.State = EntityState.Deleted;
        }

        public EntityState StateOf(object entity) => _tracked.Get(entity)?.State ?? EntityState.Detached;

        public void SetState(object entity, EntityState state)
        {
            var entry = _tracked.Get(entity);
            if (entry == null)
            {
                if (state == EntityState.Detached) return;
                TrackGraph(entity, state == EntityState.Added ? EntityState.Added : EntityState.Unchanged);
                entry = _tracked.Get(entity);
            }
            switch (state)
            {
                case EntityState.Detached:
                    Detach(entry);
                    break;
                case EntityState.Unchanged:
                    _tracked.Unindex(entry);
                    entry.State = EntityState.Unchanged;
                    entry.AcceptValues();
                    _tracked.Index(entry);
                    break;
                case EntityState.Added:
                    _tracked.Unindex(entry);
                    entry.State = EntityState.Added;
                    _tracked.Index(entry);
                    break;
                case EntityState.Modified:
                    if (entry.Original == null) entry.AcceptValues();
                    entry.State = EntityState.Modified;
                    break;
                case EntityState.Deleted:
                    if (entry.State == EntityState.Added) Detach(entry);
                    else entry.State = EntityState.Deleted;
                    break;
            }
        }

        private void Detach(EntityEntry entry)
        {
            _tracked.Forget(entry);
            entry.State = EntityState.Detached;
        }

        // Tracks the entity and every untracked entity its navigations reach: Added when adding,
        // Unchanged when attaching (with the foreign keys its navigations give).
        private void TrackGraph(object root, EntityState state)
        {
            var pending = new Queue<Tuple<object, EntityEntry, Relationship>>();
            pending.Enqueue(Tuple.Create(root, (EntityEntry)null, (Relationship)null));
            while (pending.Count > 0)
            {
                var item = pending.Dequeue();
                if (_tracked.Get(item.Item1) != null) continue;
                var entry = NewEntry(item.Item1, state == EntityState.Added ? EntityState.Added : EntityState.Unchanged, item.Item2, item.Item3);
                foreach (var relationship in entry.Model.AsDependent.Where(r => r.Reference != null))
                {
                    var principal = relationship.Reference.GetValue(entry.Entity);
                    if (principal != null) pending.Enqueue(Tuple.Create(principal, (EntityEntry)null, (Relationship)null));
                }
                foreach (var relationship in entry.Model.AsPrincipal.Where(r => r.Collection != null))
                {
                    if (!(relationship.Collection.GetValue(entry.Entity) is IEnumerable items)) continue;
                    foreach (var dependent in items.Cast<object>().Where(d => d != null))
                    {
                        pending.Enqueue(Tuple.Create(dependent, entry, relationship));
                    }
                }
            }
        }

        private EntityEntry NewEntry(object entity, EntityState state, EntityEntry owner, Relationship ownerRelationship)
        {
            var model = Model.Find(entity.GetType());
            var entry = new EntityEntry(entity, model, state);
            if (state != EntityState.Added)
            {
                foreach (var relationship in model.AsDependent.Where(r => r.Reference != null))
                {
                    var principal = relationship.Reference.GetValue(entity);
                    if (principal != null && relationship.ForeignKey.All(c => c.Property == null))
                    {
                        var principalModel = Model.Find(principal.GetType());
                        for (int i = 0; i < relationship.ForeignKey.Length; i++)
                        {
                            entry.Shadow[relationship.ForeignKey[i].Index] = principalModel.Key[i].Property.GetValue(principal);
                        }
                    }
                }
                if (owner != null && ownerRelationship.ForeignKey.All(c => c.Property == null))
                {
                    for (int i = 0; i < ownerRelationship.ForeignKey.Length; i++)
                    {
                        entry.Shadow[ownerRelationship.ForeignKey[i].Index] = owner.Get(owner.Model.Key[i]);
                    }
                }
                var other = _tracked.Find(model, entry.Key);
                if (other != null)
                {
                    throw new InvalidOperationException(string.Format(
                        "Attaching an entity of type '{0}' failed because another entity of the same type already has the same primary key value.",
                        model.ClrType.FullName));
                }
                entry.AcceptValues();
            }
            if (owner != null) entry.Owners[ownerRelationship] = owner;
            _tracked.Track(entry);
            return entry;
        }

        /// <summary>
        /// Adds the untracked entities the tracked ones reach, sets foreign keys from changed
        /// navigations and collections, and marks entities whose values changed as Modified.
        /// </summary>
        public void DetectChanges()
        {
            var pending = new Queue<EntityEntry>(_tracked.Entries.Where(e => e.State != EntityState.Deleted));
            var done = new HashSet<object>(ReferenceComparer.Instance);
            while (pending.Count > 0)
            {
                var entry = pending.Dequeue();
                if (entry.State == EntityState.Detached || !done.Add(entry)) continue;
                foreach (var relationship in entry.Model.AsPrincipal.Where(r => r.Collection != null))
                {
                    if (!(relationship.Collection.GetValue(entry.Entity) is IEnumerable items)) continue;
                    foreach (var item in items.Cast<object>().Where(i => i != null).ToList())
                    {
                        var dependent = _tracked.Get(item) ?? NewEntry(item, EntityState.Added, entry, relationship);
                        if (dependent.State == EntityState.Deleted) continue;
                        dependent.Owners[relationship] = entry;
                        if (!entry.HasTemporaryKey) SetForeignKey(dependent, relationship, entry);
                        pending.Enqueue(dependent);
                    }
                }
                foreach (var relationship in entry.Model.AsDependent.Where(r => r.Reference != null))
                {
                    var principal = relationship.Reference.GetValue(entry.Entity);
                    entry.OriginalReferences.TryGetValue(relationship, out var was);
                    if (principal != null)
                    {
                        var principalEntry = _tracked.Get(principal) ?? NewEntry(principal, EntityState.Added, null, null);
                        pending.Enqueue(principalEntry);
                        if ((!ReferenceEquals(principal, was) || entry.State == EntityState.Added)
                            && !principalEntry.HasTemporaryKey && principalEntry.State != EntityState.Deleted)
                        {
                            SetForeignKey(entry, relationship, principalEntry);
                        }
                    }
                    else if (was != null)
                    {
                        foreach (var column in relationship.ForeignKey.Where(c => c.IsNullable)) entry.Set(column, null);
                    }
                }
            }
            foreach (var entry in _tracked.Entries.Where(e => e.State == EntityState.Unchanged && e.Original != null))
            {
                if (!SameValues(entry.Original, entry.Current)) entry.State = EntityState.Modified;
            }
        }

        private static bool SameValues(object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] is byte[] x && b[i] is byte[] y ? !x.SequenceEqual(y) : !Equals(a[i], b[i])) return false;
            }
            return true;
        }

        private static void SetForeignKey(EntityEntry dependent, Relationship relationship, EntityEntry principal)
        {
            for (int i = 0; i < relationship.ForeignKey.Length; i++)
            {
                var column = relationship.ForeignKey[i];
                var value = SqliteStore.FromStore(principal.Get(relationship.Principal.Key[i]), column.ClrType);
                if (!Equals(dependent.Get(column), value)) dependent.Set(column, value);
            }
        }

        private EntityEntry PrincipalOf(EntityEntry entry, Relationship relationship)
        {
            if (relationship.Reference != null)
            {
                var principal = _tracked.Get(relationship.Reference.GetValue(entry.Entity));
                if (principal != null) return principal;
            }
            return entry.Owners.TryGetValue(relationship, out var owner) && owner.State != EntityState.Detached ? owner : null;
        }

        /// <summary>Adds each entity, or copies its values onto the stored one whose identifier properties match.</summary>
        public void AddOrUpdate(Type entityType, string[] identifiers, object[] entities)
        {
            var model = Model.Find(entityType);
            var columns = identifiers == null
                ? model.Key
                : identifiers.Select(n => model.Column(n) ?? throw new InvalidOperationException(string.Format(
                    "'{0}' is not a mapped property of '{1}'.", n, entityType.Name))).ToArray();
            foreach (var entity in entities)
            {
                var arguments = new List<object>();
                var where = SqliteStore.Match(columns, columns.Select(c => c.Property.GetValue(entity)).ToArray(), arguments);
                var matches = Load(_tracked, model, where, arguments);
                if (matches.Count > 1) throw new InvalidOperationException("Sequence contains more than one element");
                if (matches.Count == 0)
                {
                    Add(entity);
                    continue;
                }
                var existing = matches[0];
                if (ReferenceEquals(existing.Entity, entity)) continue;
                foreach (var key in model.Key) key.Property.SetValue(entity, key.Property.GetValue(existing.Entity));
                foreach (var column in model.Columns.Where(c => c.Property != null))
                {
                    column.Property.SetValue(existing.Entity, column.Property.GetValue(entity));
                }
            }
        }

        // ---- Saving

        public int SaveChanges()
        {
            DetectChanges();
            CascadeTrackedDeletes();
            var entries = _tracked.Entries.ToList();
            var added = entries.Where(e => e.State == EntityState.Added).ToList();
            var modified = entries.Where(e => e.State == EntityState.Modified).ToList();
            var deleted = entries.Where(e => e.State == EntityState.Deleted).OrderByDescending(e => Depth(e.Model, new HashSet<EntityModel>())).ToList();
            if (added.Count + modified.Count + deleted.Count == 0) return 0;

            var connection = Connection;
            using (SqliteFiles.Open(connection))
            // Inside a transaction begun through Database.BeginTransaction the writes go into it, and its owner commits.
            using (var owned = _context.CurrentTransaction == null ? connection.BeginTransaction() : null)
            {
                var transaction = owned ?? _context.CurrentTransaction;
                try
                {
                    InsertAll(connection, transaction, added);
                    foreach (var entry in modified) Update(connection, transaction, entry);
                    foreach (var entry in deleted)
                    {
                        var key = entry.Original != null ? entry.Model.Key.Select(c => entry.Original[c.Index]).ToArray() : entry.Key.Values;
                        if (DeleteRow(connection, transaction, entry.Model, key) != 1 && !entry.CascadeDeleted) throw Concurrency();
                    }
                    owned?.Commit();
                }
                catch (DbException e)
                {
                    owned?.Rollback();
                    foreach (var entry in added) entry.KeyStored = false;
                    throw new DbUpdateException("An error occurred while updating the entries. See the inner exception for details.", e);
                }
                catch
                {
                    owned?.Rollback();
                    foreach (var entry in added) entry.KeyStored = false;
                    throw;
                }
            }

            foreach (var entry in added.Concat(modified))
            {
                _tracked.Unindex(entry);
                entry.State = EntityState.Unchanged;
                entry.KeyStored = false;
                entry.AcceptValues();
                _tracked.Index(entry);
            }
            foreach (var entry in deleted)
            {
                foreach (var relationship in entry.Model.AsDependent.Where(r => r.Collection != null))
                {
                    var owner = PrincipalOf(entry, relationship) ?? _tracked.Find(relationship.Principal, ForeignKeyOf(entry, relationship));
                    if (owner != null) RemoveFromCollection(owner.Entity, relationship.Collection, entry.Entity);
                }
                Detach(entry);
            }
            return added.Count + modified.Count + deleted.Count;
        }

        private static DbUpdateConcurrencyException Concurrency() => new DbUpdateConcurrencyException(
            "Store update, insert, or delete statement affected an unexpected number of rows (0). Entities may have been modified or deleted since entities were loaded.");

        private static int Depth(EntityModel model, HashSet<EntityModel> seen)
        {
            if (!seen.Add(model)) return 0;
            var depth = 1 + model.AsDependent.Where(r => r.Principal != model).Select(r => Depth(r.Principal, seen)).DefaultIfEmpty(0).Max();
            seen.Remove(model);
            return depth;
        }

        // Loaded dependents of deleted principals go with them where the relationship cascades.
        private void CascadeTrackedDeletes()
        {
            var pending = new Queue<EntityEntry>(_tracked.Entries.Where(e => e.State == EntityState.Deleted));
            while (pending.Count > 0)
            {
                var principal = pending.Dequeue();
                foreach (var relationship in principal.Model.AsPrincipal.Where(r => r.Cascade))
                {
                    foreach (var dependent in _tracked.Entries.Where(e => e.Model == relationship.Dependent
                                 && (e.State == EntityState.Unchanged || e.State == EntityState.Modified || e.State == EntityState.Added)).ToList())
                    {
                        var owned = dependent.Owners.TryGetValue(relationship, out var owner) && owner == principal;
                        if (!owned && (principal.HasTemporaryKey || !Equals(ForeignKeyOf(dependent, relationship), principal.Key))) continue;
                        if (dependent.State == EntityState.Added)
                        {
                            Detach(dependent);
                            continue;
                        }
                        dependent.State = EntityState.Deleted;
                        dependent.CascadeDeleted = true;
                        pending.Enqueue(dependent);
                    }
                }
            }
        }

        // Principals first, so that a dependent gets the key (maybe just assigned) of its principal.
        private void InsertAll(DbConnection connection, DbTransaction transaction, List<EntityEntry> added)
        {
            var remaining = new List<EntityEntry>(added);
            var inserted = new HashSet<object>(ReferenceComparer.Instance);
            while (remaining.Count > 0)
            {
                var ready = remaining.Where(e => e.Model.AsDependent.All(r =>
                {
                    var principal = PrincipalOf(e, r);
                    return principal == null || principal == e || principal.State != EntityState.Added || inserted.Contains(principal);
                })).ToList();
                if (ready.Count == 0) ready.Add(remaining[0]);
                foreach (var entry in ready)
                {
                    Insert(connection, transaction, entry);
                    inserted.Add(entry);
                    remaining.Remove(entry);
                }
            }
        }

        private void Insert(DbConnection connection, DbTransaction transaction, EntityEntry entry)
        {
            var model = entry.Model;
            foreach (var relationship in model.AsDependent)
            {
                var principal = PrincipalOf(entry, relationship);
                if (principal != null && principal != entry && !principal.HasTemporaryKey) SetForeignKey(entry, relationship, principal);
            }
            if (model.GeneratedGuidKey && Equals(entry.Get(model.Key[0]), Guid.Empty)) entry.Set(model.Key[0], Guid.NewGuid());
            var columns = model.Columns.Where(c => !(model.IdentityKey && c == model.Key[0])).ToList();
            var sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", SqliteStore.Quote(model.Table),
                string.Join(", ", columns.Select(c => SqliteStore.Quote(c.Name))),
                string.Join(", ", columns.Select((c, i) => "@p" + i)));
            using (var command = SqliteStore.Command(connection, transaction, sql, columns.Select(entry.Get).ToList()))
            {
                command.ExecuteNonQuery();
            }
            if (model.IdentityKey)
            {
                var key = model.Key[0];
                using (var command = SqliteStore.Command(connection, transaction, string.Format(
                           "SELECT {0} FROM {1} WHERE rowid = last_insert_rowid()", SqliteStore.Quote(key.Name), SqliteStore.Quote(model.Table))))
                {
                    entry.Set(key, SqliteStore.FromStore(command.ExecuteScalar(), key.ClrType));
                }
                entry.KeyStored = true;
            }
        }

        private static void Update(DbConnection connection, DbTransaction transaction, EntityEntry entry)
        {
            var model = entry.Model;
            var columns = model.Columns.Where(c => !model.Key.Contains(c)).ToList();
            if (columns.Count == 0) return;
            var arguments = columns.Select(entry.Get).ToList();
            var set = string.Join(", ", columns.Select((c, i) => SqliteStore.Quote(c.Name) + " = @p" + i));
            var key = entry.Original != null ? model.Key.Select(c => entry.Original[c.Index]).ToArray() : entry.Key.Values;
            var where = SqliteStore.Match(model.Key, key, arguments);
            using (var command = SqliteStore.Command(connection, transaction,
                       string.Format("UPDATE {0} SET {1} WHERE {2}", SqliteStore.Quote(model.Table), set, where), arguments))
            {
                if (command.ExecuteNonQuery() != 1) throw Concurrency();
            }
        }

        // Deletes the row after its stored dependents: cascading ones are deleted, optional ones
        // let go; a required relationship without cascade refuses the delete.
        private static int DeleteRow(DbConnection connection, DbTransaction transaction, EntityModel model, object[] key)
        {
            foreach (var relationship in model.AsPrincipal)
            {
                var dependent = relationship.Dependent;
                var arguments = new List<object>();
                var where = SqliteStore.Match(relationship.ForeignKey, key, arguments);
                var dependentKeys = new List<object[]>();
                using (var command = SqliteStore.Command(connection, transaction, string.Format("SELECT {0} FROM {1} WHERE {2}",
                           string.Join(", ", dependent.Key.Select(c => SqliteStore.Quote(c.Name))), SqliteStore.Quote(dependent.Table), where), arguments))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        dependentKeys.Add(dependent.Key.Select((c, i) => SqliteStore.FromStore(reader.GetValue(i), c.ClrType)).ToArray());
                    }
                }
                if (dependentKeys.Count == 0) continue;
                if (relationship.Cascade)
                {
                    foreach (var dependentKey in dependentKeys) DeleteRow(connection, transaction, dependent, dependentKey);
                }
                else if (!relationship.Required && relationship.ForeignKey.All(c => c.IsNullable))
                {
                    var set = string.Join(", ", relationship.ForeignKey.Select(c => SqliteStore.Quote(c.Name) + " = NULL"));
                    using (var command = SqliteStore.Command(connection, transaction,
                               string.Format("UPDATE {0} SET {1} WHERE {2}", SqliteStore.Quote(dependent.Table), set, where), arguments))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                else
                {
                    throw new DbUpdateException(string.Format(
                        "The DELETE from '{0}' conflicts with the required relationship of '{1}': {2} row(s) still refer to it.",
                        model.Table, dependent.Table, dependentKeys.Count));
                }
            }
            var keyArguments = new List<object>();
            var keyWhere = SqliteStore.Match(model.Key, key, keyArguments);
            using (var command = SqliteStore.Command(connection, transaction,
                       string.Format("DELETE FROM {0} WHERE {1}", SqliteStore.Quote(model.Table), keyWhere), keyArguments))
            {
                return command.ExecuteNonQuery();
            }
        }
    }
}
