// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// DbQuery and DbSet: a query is LINQ to objects over the rows of the set's table, read when it runs
// (with the navigations named by Include), so every operator LINQ has works; DbSet adds, attaches,
// removes and finds entities of its context.
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Internal;
using System.Linq;
using System.Linq.Expressions;

namespace System.Data.Entity.Infrastructure
{
    public class DbQuery<TResult> : IOrderedQueryable<TResult>
    {
        internal readonly QueryProvider QueryProvider;
        private readonly Expression _expression;

        internal DbQuery(QueryProvider provider, Expression expression)
        {
            QueryProvider = provider;
            _expression = expression;
        }

        // A set is the root of its queries: its expression is the set itself.
        internal Expression QueryExpression => _expression ?? Expression.Constant(this);

        Expression IQueryable.Expression => QueryExpression;

        Type IQueryable.ElementType => typeof(TResult);

        IQueryProvider IQueryable.Provider => QueryProvider;

        /// <summary>Entities this query returns are not tracked by the context.</summary>
        public DbQuery<TResult> AsNoTracking() => new DbQuery<TResult>(QueryProvider.WithTracking(false), QueryExpression);

        /// <summary>Loads the navigation path (dotted) with the entities this query returns.</summary>
        public DbQuery<TResult> Include(string path) => new DbQuery<TResult>(QueryProvider.WithInclude(path), QueryExpression);

        public IEnumerator<TResult> GetEnumerator() => QueryProvider.ExecuteSequence<TResult>(QueryExpression).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace System.Data.Entity
{
    using System.Data.Entity.Infrastructure;

    public class DbSet<TEntity> : DbQuery<TEntity> where TEntity : class
    {
        private readonly DbContext _context;

        internal DbSet(DbContext context) : base(new QueryProvider(context, typeof(TEntity)), null)
        {
            _context = context;
        }

        public virtual TEntity Add(TEntity entity)
        {
            _context.StateManager.Add(entity);
            return entity;
        }

        public virtual IEnumerable<TEntity> AddRange(IEnumerable<TEntity> entities)
        {
            var list = entities.ToList();
            foreach (var entity in list) _context.StateManager.Add(entity);
            return list;
        }

        public virtual TEntity Attach(TEntity entity)
        {
            _context.StateManager.Attach(entity);
            return entity;
        }

        public virtual TEntity Remove(TEntity entity)
        {
            _context.StateManager.Remove(entity);
            return entity;
        }

        public virtual IEnumerable<TEntity> RemoveRange(IEnumerable<TEntity> entities)
        {
            var list = entities.ToList();
            foreach (var entity in list) _context.StateManager.Remove(entity);
            return list;
        }

        /// <summary>The tracked entity with these key values, else the row read from the database, else null.</summary>
        public virtual TEntity Find(params object[] keyValues)
        {
            Database.InitializeIfNeeded(_context);
            return (TEntity)_context.StateManager.Find(typeof(TEntity), keyValues);
        }
    }

    public static class QueryableExtensions
    {
        public static IQueryable<T> Include<T, TProperty>(this IQueryable<T> source, Expression<Func<T, TProperty>> path)
        {
            return Include(source, ExpressionPaths.IncludePath(path.Body));
        }

        public static IQueryable<T> Include<T>(this IQueryable<T> source, string path)
        {
            return source is DbQuery<T> query ? query.Include(path) : source;
        }

        public static IQueryable<T> AsNoTracking<T>(this IQueryable<T> source) where T : class
        {
            return source is DbQuery<T> query ? query.AsNoTracking() : source;
        }
    }
}

namespace System.Data.Entity.Internal
{
    using System.Data.Entity.Infrastructure;
    using System.Reflection;

    /// <summary>
    /// Runs a query: the set constants in its expression become the entities read from their tables,
    /// and the rest runs as LINQ to objects.
    /// </summary>
    internal sealed class QueryProvider : IQueryProvider
    {
        private readonly DbContext _context;
        private readonly Type _rootType;
        private readonly bool _tracking;
        private readonly string[] _includes;

        public QueryProvider(DbContext context, Type rootType) : this(context, rootType, true, new string[0])
        {
        }

        private QueryProvider(DbContext context, Type rootType, bool tracking, string[] includes)
        {
            _context = context;
            _rootType = rootType;
            _tracking = tracking;
            _includes = includes;
        }

        public DbContext Context => _context;

        public QueryProvider WithTracking(bool tracking) => new QueryProvider(_context, _rootType, tracking, _includes);

        public QueryProvider WithInclude(string path) => new QueryProvider(_context, _rootType, _tracking, _includes.Concat(new[] { path }).ToArray());

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new DbQuery<TElement>(this, expression);

        public IQueryable CreateQuery(Expression expression)
        {
            var elementType = ElementTypeOf(expression.Type);
            return (IQueryable)Activator.CreateInstance(typeof(DbQuery<>).MakeGenericType(elementType),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this, expression }, null);
        }

        public TResult Execute<TResult>(Expression expression) => (TResult)Run(expression, typeof(TResult));

        public object Execute(Expression expression) => Run(expression, expression.Type);

        public IEnumerable<T> ExecuteSequence<T>(Expression expression)
        {
            if (expression is ConstantExpression constant && IsSet(constant.Value))
            {
                return (IEnumerable<T>)Materialize(typeof(T));
            }
            return (IEnumerable<T>)Run(expression, typeof(IEnumerable<T>));
        }

        private static bool IsSet(object value)
        {
            var type = value?.GetType();
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(DbSet<>);
        }

        private object Run(Expression expression, Type resultType)
        {
            var body = new SetRewriter(this).Visit(expression);
            if (body.Type != resultType) body = Expression.Convert(body, resultType);
            return Expression.Lambda(body).Compile().DynamicInvoke();
        }

        private IList Materialize(Type entityType)
        {
            Database.InitializeIfNeeded(_context);
            return _context.StateManager.Query(entityType, _tracking, entityType == _rootType ? _includes : new string[0]);
        }

        private static Type ElementTypeOf(Type sequenceType)
        {
            var enumerable = sequenceType.IsGenericType && sequenceType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? sequenceType
                : sequenceType.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable.GetGenericArguments()[0];
        }

        private sealed class SetRewriter : ExpressionVisitor
        {
            private readonly QueryProvider _provider;

            public SetRewriter(QueryProvider provider)
            {
                _provider = provider;
            }

            protected override Expression VisitConstant(ConstantExpression node)
            {
                if (IsSet(node.Value))
                {
                    var entityType = node.Value.GetType().GetGenericArguments()[0];
                    var rows = _provider.Materialize(entityType);
                    var typed = typeof(Queryable).GetMethods()
                        .First(m => m.Name == nameof(Queryable.AsQueryable) && m.IsGenericMethod)
                        .MakeGenericMethod(entityType)
                        .Invoke(null, new object[] { rows });
                    return Expression.Constant(typed, typeof(IQueryable<>).MakeGenericType(entityType));
                }
                return base.VisitConstant(node);
            }
        }
    }
}
