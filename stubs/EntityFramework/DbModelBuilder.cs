// Stand-in for EF6 (EntityFramework.dll) with SQL Server / SQL Server Compact: SQLite file per context.
// DbModelBuilder and the fluent calls the project makes in OnModelCreating: keys, required
// references, collections with their foreign keys, and cascade delete.
using System.Collections.Generic;
using System.Data.Entity.Internal;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Linq.Expressions;

namespace System.Data.Entity
{
    public class DbModelBuilder
    {
        internal readonly Dictionary<Type, EntityConfig> Entities = new Dictionary<Type, EntityConfig>();

        public virtual EntityTypeConfiguration<TEntityType> Entity<TEntityType>() where TEntityType : class
        {
            if (!Entities.TryGetValue(typeof(TEntityType), out var config))
            {
                config = new EntityConfig(typeof(TEntityType));
                Entities.Add(typeof(TEntityType), config);
            }
            return new EntityTypeConfiguration<TEntityType>(config);
        }
    }
}

namespace System.Data.Entity.ModelConfiguration
{
    public class EntityTypeConfiguration<TEntityType> where TEntityType : class
    {
        private readonly EntityConfig _config;

        internal EntityTypeConfiguration(EntityConfig config)
        {
            _config = config;
        }

        public EntityTypeConfiguration<TEntityType> HasKey<TKey>(Expression<Func<TEntityType, TKey>> keyExpression)
        {
            _config.KeyNames = ExpressionPaths.PropertyNames(keyExpression.Body);
            return this;
        }

        public ManyNavigationPropertyConfiguration<TEntityType, TTargetEntity> HasMany<TTargetEntity>(
            Expression<Func<TEntityType, ICollection<TTargetEntity>>> navigationPropertyExpression) where TTargetEntity : class
        {
            var navigation = _config.Navigation(ExpressionPaths.PropertyNames(navigationPropertyExpression.Body)[0], true);
            return new ManyNavigationPropertyConfiguration<TEntityType, TTargetEntity>(navigation);
        }

        public RequiredNavigationPropertyConfiguration<TEntityType, TTargetEntity> HasRequired<TTargetEntity>(
            Expression<Func<TEntityType, TTargetEntity>> navigationPropertyExpression) where TTargetEntity : class
        {
            var navigation = _config.Navigation(ExpressionPaths.PropertyNames(navigationPropertyExpression.Body)[0], false);
            navigation.Required = true;
            return new RequiredNavigationPropertyConfiguration<TEntityType, TTargetEntity>(navigation);
        }
    }
}

namespace System.Data.Entity.ModelConfiguration.Configuration
{
    public class ManyNavigationPropertyConfiguration<TEntityType, TTargetEntityType>
        where TEntityType : class where TTargetEntityType : class
    {
        private readonly NavigationConfig _navigation;

        internal ManyNavigationPropertyConfiguration(NavigationConfig navigation)
        {
            _navigation = navigation;
        }

        /// <summary>Each target needs one of these; the target has no navigation back.</summary>
        public DependentNavigationPropertyConfiguration<TTargetEntityType> WithRequired()
        {
            _navigation.Required = true;
            _navigation.NoInverse = true;
            return new DependentNavigationPropertyConfiguration<TTargetEntityType>(_navigation);
        }
    }

    public class RequiredNavigationPropertyConfiguration<TEntityType, TTargetEntityType>
        where TEntityType : class where TTargetEntityType : class
    {
        private readonly NavigationConfig _navigation;

        internal RequiredNavigationPropertyConfiguration(NavigationConfig navigation)
        {
            _navigation = navigation;
        }

        /// <summary>The target has many of these, with no navigation back.</summary>
        public DependentNavigationPropertyConfiguration<TEntityType> WithMany()
        {
            _navigation.NoInverse = true;
            return new DependentNavigationPropertyConfiguration<TEntityType>(_navigation);
        }
    }

    public abstract class CascadableNavigationPropertyConfiguration
    {
        internal readonly NavigationConfig Navigation;

        internal CascadableNavigationPropertyConfiguration(NavigationConfig navigation)
        {
            Navigation = navigation;
        }

        public void WillCascadeOnDelete() => WillCascadeOnDelete(true);

        public void WillCascadeOnDelete(bool value) => Navigation.Cascade = value;
    }

    public abstract class ForeignKeyNavigationPropertyConfiguration : CascadableNavigationPropertyConfiguration
    {
        internal ForeignKeyNavigationPropertyConfiguration(NavigationConfig navigation) : base(navigation)
        {
        }
    }

    public class DependentNavigationPropertyConfiguration<TDependentEntityType> : ForeignKeyNavigationPropertyConfiguration
        where TDependentEntityType : class
    {
        internal DependentNavigationPropertyConfiguration(NavigationConfig navigation) : base(navigation)
        {
        }

        public CascadableNavigationPropertyConfiguration HasForeignKey<TKey>(Expression<Func<TDependentEntityType, TKey>> foreignKeyExpression)
        {
            Navigation.ForeignKey = ExpressionPaths.PropertyNames(foreignKeyExpression.Body);
            return this;
        }
    }
}
