// Stand-in for the store platform's Nop.Data library: repositories over PostgreSQL through linq2db,
// table names from INameCompatibility, table builders and FluentMigrator migrations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FluentMigrator;
using FluentMigrator.Builders.Create;
using FluentMigrator.Builders.Create.Table;
using FluentMigrator.Runner;
using LinqToDB;
using LinqToDB.Data;
using LinqToDB.Mapping;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Events;
using Nop.Core.Infrastructure;
using Nop.Data.Mapping;
using Nop.Data.Mapping.Builders;
using Nop.Data.Migrations;

namespace Nop.Data
{
    public interface IRepository<T> where T : BaseEntity
    {
        IQueryable<T> Table { get; }
        Task<T> GetByIdAsync(int? id);
        Task InsertAsync(T entity, bool publishEvent = true);
        Task UpdateAsync(T entity, bool publishEvent = true);
        Task DeleteAsync(T entity, bool publishEvent = true);
    }

    /// <summary>One connection per request scope, with the entities mapped to their tables.</summary>
    public class NopDataConnection : DataConnection
    {
        private static MappingSchema _mappingSchema;

        public NopDataConnection(string connectionString)
            : base(new DataOptions().UsePostgreSQL(connectionString).UseMappingSchema(MappingSchema))
        {
        }

        public async System.Threading.Tasks.Task CreateTableIfMissingAsync<T>() where T : BaseEntity
            => await this.CreateTableAsync<T>(tableOptions: TableOptions.CreateIfNotExists);

        public static new MappingSchema MappingSchema => _mappingSchema ??= BuildMappingSchema();

        private static MappingSchema BuildMappingSchema()
        {
            var schema = new MappingSchema();
            var builder = new FluentMappingBuilder(schema);
            var map = typeof(NopDataConnection).GetMethod(nameof(MapEntity), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var type in TypeFinder.FindClassesOfType(typeof(BaseEntity)))
                map.MakeGenericMethod(type).Invoke(null, new object[] { builder });
            builder.Build();
            return schema;
        }

        private static void MapEntity<T>(FluentMappingBuilder builder) where T : BaseEntity
        {
            builder.Entity<T>().HasTableName(NameCompatibilityManager.GetTableName(typeof(T)))
                .Property(entity => entity.Id).IsPrimaryKey().IsIdentity();
        }
    }

    public class EntityRepository<T> : IRepository<T> where T : BaseEntity
    {
        private readonly NopDataConnection _dataConnection;
        private readonly IEventPublisher _eventPublisher;

        public EntityRepository(NopDataConnection dataConnection, IEventPublisher eventPublisher)
        {
            _dataConnection = dataConnection;
            _eventPublisher = eventPublisher;
        }

        public IQueryable<T> Table => _dataConnection.GetTable<T>();

        public async Task<T> GetByIdAsync(int? id)
            => id is null or 0 ? null : await QueryableExtensions.FirstOrDefaultAsync(Table, entity => entity.Id == id);

        public async Task InsertAsync(T entity, bool publishEvent = true)
        {
            // A null entity gets no argument check in this stub, unlike the platform's repository,
            // which throws ArgumentNullException before touching the database.
            entity.Id = await _dataConnection.InsertWithInt32IdentityAsync(entity);
            if (publishEvent)
                await _eventPublisher.EntityInsertedAsync(entity);
        }

        public async Task UpdateAsync(T entity, bool publishEvent = true)
        {
            await _dataConnection.UpdateAsync(entity);
            if (publishEvent)
                await _eventPublisher.EntityUpdatedAsync(entity);
        }

        public async Task DeleteAsync(T entity, bool publishEvent = true)
        {
            // The row is always removed here, unlike the platform's repository, which only marks
            // an entity that implements ISoftDeletedEntity as deleted and updates it.
            await _dataConnection.DeleteAsync(entity);
            if (publishEvent)
                await _eventPublisher.EntityDeletedAsync(entity);
        }
    }

    public static class QueryableExtensions
    {
        public static Task<List<T>> ToListAsync<T>(this IQueryable<T> source)
            => LinqToDB.Async.AsyncExtensions.ToListAsync(source);

        public static async Task<T> FirstOrDefaultAsync<T>(IQueryable<T> source, System.Linq.Expressions.Expression<Func<T, bool>> predicate)
            => (await LinqToDB.Async.AsyncExtensions.ToListAsync(source.Where(predicate).Take(1))).FirstOrDefault();
    }
}

namespace Nop.Data.Mapping
{
    public interface INameCompatibility
    {
        Dictionary<Type, string> TableNames { get; }
    }

    public static class NameCompatibilityManager
    {
        public static string GetTableName(Type type)
        {
            foreach (var compatibilityType in TypeFinder.FindClassesOfType(typeof(INameCompatibility)))
            {
                var compatibility = (INameCompatibility)Activator.CreateInstance(compatibilityType);
                if (compatibility.TableNames.TryGetValue(type, out var name))
                    return name;
            }
            return type.Name;
        }
    }
}

namespace Nop.Data.Mapping.Builders
{
    public abstract class NopEntityBuilder<TEntity> where TEntity : BaseEntity
    {
        public abstract void MapEntity(CreateTableExpressionBuilder table);
    }
}

namespace Nop.Data.Migrations
{
    public enum MigrationProcessType
    {
        NoMatter
    }

    public class NopMigrationAttribute : MigrationAttribute
    {
        /// <summary>
        /// targetMigrationProcess is ignored in this stub, unlike the platform's attribute, which
        /// keeps it so the runner can pick migrations for installation or update.
        /// </summary>
        public NopMigrationAttribute(string dateTime, string description, MigrationProcessType targetMigrationProcess = MigrationProcessType.NoMatter)
            : base(DateTime.ParseExact(dateTime, "yyyy/MM/dd HH:mm:ss:fffffff", CultureInfo.InvariantCulture).Ticks, description)
        {
        }
    }

    public interface IMigrationManager
    {
        void BuildTable<TEntity>(ICreateExpressionRoot create, string tableName) where TEntity : BaseEntity;
    }

    /// <summary>Builds tables from entities and runs a plug-in's migrations with FluentMigrator.</summary>
    public class MigrationManager : IMigrationManager
    {
        public void BuildTable<TEntity>(ICreateExpressionRoot create, string tableName) where TEntity : BaseEntity
        {
            var table = (CreateTableExpressionBuilder)create.Table(tableName);
            table.WithColumn(nameof(BaseEntity.Id)).AsInt32().PrimaryKey().Identity();

            var builderType = TypeFinder.FindClassesOfType(typeof(NopEntityBuilder<TEntity>)).FirstOrDefault();
            if (builderType != null)
                ((NopEntityBuilder<TEntity>)Activator.CreateInstance(builderType)).MapEntity(table);

            var mapped = table.Expression.Columns.Select(column => column.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (var property in typeof(TEntity).GetProperties().Where(p => p.CanWrite && !mapped.Contains(p.Name)))
            {
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var column = table.WithColumn(property.Name);
                // Any property type other than string, bool, DateTime, decimal or long becomes an
                // Int32 column here. The platform's migration manager instead gives types such as
                // Guid and byte[] their own column types.
                var typed = type == typeof(string) ? column.AsString(int.MaxValue)
                    : type == typeof(bool) ? column.AsBoolean()
                    : type == typeof(DateTime) ? column.AsDateTime2()
                    : type == typeof(decimal) ? column.AsDecimal(18, 4)
                    : type == typeof(long) ? column.AsInt64()
                    : column.AsInt32();
                if (type == typeof(string) || Nullable.GetUnderlyingType(property.PropertyType) != null)
                    typed.Nullable();
                else
                    typed.NotNullable();
            }
        }

        public static void ApplyUpMigrations(Assembly assembly, string connectionString)
            => WithRunner(assembly, connectionString, runner => runner.MigrateUp());

        public static void ApplyDownMigrations(Assembly assembly, string connectionString)
            => WithRunner(assembly, connectionString, runner => runner.MigrateDown(0));

        private static void WithRunner(Assembly assembly, string connectionString, Action<IMigrationRunner> run)
        {
            using var provider = new ServiceCollection()
                .AddFluentMigratorCore()
                .ConfigureRunner(runner => runner.AddPostgres().WithGlobalConnectionString(connectionString).ScanIn(assembly).For.Migrations())
                .AddSingleton<IMigrationManager, MigrationManager>()
                .BuildServiceProvider(false);
            using var scope = provider.CreateScope();
            run(scope.ServiceProvider.GetRequiredService<IMigrationRunner>());
        }
    }
}
