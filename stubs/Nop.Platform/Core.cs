// Stand-in for the store platform's Nop.Core library: entities, contexts, caching, events and
// start-up contracts, with only the members the plug-in and its maker's libraries call.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;

namespace Nop.Core
{
    public abstract class BaseEntity
    {
        public int Id { get; set; }
    }

    public interface IStoreContext
    {
        Task<Store> GetCurrentStoreAsync();
        Task<int> GetActiveStoreScopeConfigurationAsync();
    }

    public interface IWorkContext
    {
        Task<Customer> GetCurrentCustomerAsync();
        Task<Language> GetWorkingLanguageAsync();
    }

    public interface IWebHelper
    {
        string GetThisPageUrl(bool includeQueryString);
        string GetStoreLocation();
    }

    /// <summary>
    /// This carries only TotalCount. nopCommerce's IPagedList also has PageIndex, PageSize,
    /// TotalPages, HasPreviousPage and HasNextPage.
    /// </summary>
    public interface IPagedList<T> : IList<T>
    {
        int TotalCount { get; }
    }

    public class PagedList<T> : List<T>, IPagedList<T>
    {
        public PagedList(IList<T> source, int pageIndex, int pageSize)
        {
            pageSize = Math.Max(pageSize, 1);
            pageIndex = Math.Max(pageIndex, 0);
            TotalCount = source.Count;
            AddRange(source.Skip(pageIndex * pageSize).Take(pageSize));
        }

        public int TotalCount { get; }
    }
}

namespace Nop.Core.Configuration
{
    public interface ISettings
    {
    }
}

namespace Nop.Core.Domain.Cms
{
    public class WidgetSettings : Nop.Core.Configuration.ISettings
    {
        public List<string> ActiveWidgetSystemNames { get; set; } = new List<string>();
    }
}

namespace Nop.Core.Domain.Customers
{
    public class Customer : BaseEntity
    {
        public string Username { get; set; }
    }
}

namespace Nop.Core.Domain.Localization
{
    public interface ILocalizedEntity
    {
    }

    public class Language : BaseEntity
    {
        public string Name { get; set; }
        public string LanguageCulture { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class LocaleStringResource : BaseEntity
    {
        public int LanguageId { get; set; }
        public string ResourceName { get; set; }
        public string ResourceValue { get; set; }
    }

    public class LocalizedProperty : BaseEntity
    {
        public int EntityId { get; set; }
        public int LanguageId { get; set; }
        public string LocaleKeyGroup { get; set; }
        public string LocaleKey { get; set; }
        public string LocaleValue { get; set; }
    }
}

namespace Nop.Core.Domain.Stores
{
    public class Store : BaseEntity
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Hosts { get; set; }
        public int DisplayOrder { get; set; }
    }
}

namespace Nop.Core.Domain.Common
{
    public class GenericAttribute : BaseEntity
    {
        public int EntityId { get; set; }
        public string KeyGroup { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public int StoreId { get; set; }
    }
}

namespace Nop.Core.Domain.Configuration
{
    public class Setting : BaseEntity
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int StoreId { get; set; }
    }
}

namespace Nop.Core.Events
{
    public class EntityInsertedEvent<T> where T : BaseEntity
    {
        public EntityInsertedEvent(T entity) => Entity = entity;
        public T Entity { get; }
    }

    public class EntityUpdatedEvent<T> where T : BaseEntity
    {
        public EntityUpdatedEvent(T entity) => Entity = entity;
        public T Entity { get; }
    }

    public class EntityDeletedEvent<T> where T : BaseEntity
    {
        public EntityDeletedEvent(T entity) => Entity = entity;
        public T Entity { get; }
    }

    public interface IEventPublisher
    {
        Task PublishAsync<TEvent>(TEvent @event);
    }

    public static class EventPublisherExtensions
    {
        public static Task EntityInsertedAsync<T>(this IEventPublisher publisher, T entity) where T : BaseEntity
            => publisher.PublishAsync(new EntityInsertedEvent<T>(entity));

        public static Task EntityUpdatedAsync<T>(this IEventPublisher publisher, T entity) where T : BaseEntity
            => publisher.PublishAsync(new EntityUpdatedEvent<T>(entity));

        public static Task EntityDeletedAsync<T>(this IEventPublisher publisher, T entity) where T : BaseEntity
            => publisher.PublishAsync(new EntityDeletedEvent<T>(entity));
    }
}

namespace Nop.Core.Caching
{
    public class CacheKey
    {
        public CacheKey(string key, params string[] prefixes)
        {
            Key = key;
            Prefixes = prefixes.Where(prefix => !string.IsNullOrEmpty(prefix)).ToList();
        }

        public string Key { get; set; }
        public List<string> Prefixes { get; }
        /// <summary>
        /// This is a fixed 60 minutes. nopCommerce's CacheKey takes its default from the cache time
        /// in the app settings.
        /// </summary>
        public int CacheTime { get; set; } = 60;
    }

    public interface IStaticCacheManager
    {
        CacheKey PrepareKey(CacheKey cacheKey, params object[] cacheKeyParameters);
        CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] cacheKeyParameters);
        Task<T> GetAsync<T>(CacheKey key, Func<Task<T>> acquire);
        Task RemoveByPrefixAsync(string prefix, params object[] prefixParameters);
    }

    /// <summary>In-memory cache with expiry per key (CacheTime minutes) and removal by key prefix.</summary>
    public class MemoryCacheManager : IStaticCacheManager
    {
        private readonly ConcurrentDictionary<string, (object Value, DateTime Expires)> _entries = new();

        public CacheKey PrepareKey(CacheKey cacheKey, params object[] cacheKeyParameters)
        {
            var parameters = cacheKeyParameters.Select(p => p is BaseEntity entity ? entity.Id : p).ToArray();
            // Only the key is filled with the parameters here, and only entities are turned into
            // their Id. nopCommerce also fills the {n} slots of each prefix with the same
            // parameters.
            return new CacheKey(string.Format(cacheKey.Key, parameters).ToLowerInvariant(), cacheKey.Prefixes.ToArray())
            { CacheTime = cacheKey.CacheTime };
        }

        /// <summary>
        /// This keeps the key's own CacheTime. nopCommerce's version sets it to the configured
        /// default cache time.
        /// </summary>
        public CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] cacheKeyParameters)
            => PrepareKey(cacheKey, cacheKeyParameters);

        public async Task<T> GetAsync<T>(CacheKey key, Func<Task<T>> acquire)
        {
            if (_entries.TryGetValue(key.Key, out var entry) && entry.Expires > DateTime.UtcNow)
                return (T)entry.Value;

            var value = await acquire();
            if (key.CacheTime > 0 && value != null)
                _entries[key.Key] = (value, DateTime.UtcNow.AddMinutes(key.CacheTime));
            return value;
        }

        public Task RemoveByPrefixAsync(string prefix, params object[] prefixParameters)
        {
            // The prefix is always formatted here, and entities among the parameters are not
            // turned into their Id. nopCommerce formats it only when parameters are given and maps
            // entities to their Id.
            prefix = string.Format(prefix, prefixParameters).ToLowerInvariant();
            foreach (var key in _entries.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
                _entries.TryRemove(key, out _);
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Core.Infrastructure
{
    public interface INopStartup
    {
        void ConfigureServices(IServiceCollection services, IConfiguration configuration);
        void Configure(IApplicationBuilder application);
        int Order { get; }
    }

    public interface IDependencyRegistrar
    {
        void Register(IServiceCollection services);
    }

    public interface INopFileProvider
    {
        string MapPath(string path);
    }

    public class NopFileProvider : INopFileProvider
    {
        public string MapPath(string path)
            => Path.Combine(AppContext.BaseDirectory, path.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
    }

    /// <summary>Gives code that is not created by DI (attributes, static helpers) the request's services.</summary>
    public static class EngineContext
    {
        public static IServiceProvider Root { get; set; }

        public static T Resolve<T>()
        {
            var accessor = Root.GetService<IHttpContextAccessor>();
            var services = accessor?.HttpContext?.RequestServices ?? Root;
            // A service that is not registered throws here. nopCommerce's engine resolve gives
            // null for it instead.
            return services.GetRequiredService<T>();
        }
    }

    /// <summary>Finds the types of the loaded platform and plug-in assemblies.</summary>
    public static class TypeFinder
    {
        public static IEnumerable<Type> FindClassesOfType(Type assignTo)
            => AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && (a.GetName().Name.StartsWith("Nop.") || a.GetName().Name.StartsWith("ObneRia.") || a.GetName().Name == "StoreHost"))
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && (assignTo.IsAssignableFrom(t) ||
                    (assignTo.IsGenericTypeDefinition && t.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == assignTo))));
    }
}
