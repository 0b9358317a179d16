// Stand-in for the store platform's Nop.Services library: localization, settings, stores, generic
// attributes, events, logging, plug-in contracts and notifications, stored through the repositories.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Configuration;
using Nop.Core.Domain.Common;
using Nop.Core.Domain.Configuration;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Data;
using Nop.Web.Framework.Menu;

namespace Nop.Core
{
    public static class CommonHelper
    {
        public static object To(string value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(List<string>))
                return value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToList();
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }

        public static string ToInvariantString(object value)
        {
            if (value is IEnumerable<string> list)
                return string.Join(",", list);
            return value == null ? null : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }
    }
}

namespace Nop.Services.Localization
{
    public interface ILocalizationService
    {
        Task<string> GetResourceAsync(string resourceKey);

        Task<TPropType> GetLocalizedAsync<TEntity, TPropType>(TEntity entity, Expression<Func<TEntity, TPropType>> keySelector,
            int? languageId = null, bool returnDefaultValue = true, bool ensureTwoPublishedLanguages = true)
            where TEntity : BaseEntity, ILocalizedEntity;

        Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null);

        Task DeleteLocaleResourcesAsync(IList<string> resourceNames, int? languageId = null);
    }

    public interface ILocalizedEntityService
    {
        Task SaveLocalizedValueAsync<T, TPropType>(T entity, Expression<Func<T, TPropType>> keySelector, TPropType localeValue, int languageId)
            where T : BaseEntity, ILocalizedEntity;
    }

    public interface ILanguageService
    {
        Task<IList<Language>> GetAllLanguagesAsync(bool showHidden = false, int storeId = 0);
    }

    public class LanguageService : ILanguageService
    {
        private readonly IRepository<Language> _languageRepository;

        public LanguageService(IRepository<Language> languageRepository) => _languageRepository = languageRepository;

        /// <summary>
        /// showHidden and storeId are ignored here, so unpublished languages and those of other
        /// stores are returned too. The platform returns only published languages unless showHidden
        /// is set, and filters by store when storeId is given.
        /// </summary>
        public async Task<IList<Language>> GetAllLanguagesAsync(bool showHidden = false, int storeId = 0)
            => await _languageRepository.Table.OrderBy(l => l.DisplayOrder).ThenBy(l => l.Id).ToListAsync();
    }

    public class LocalizationService : ILocalizationService, ILocalizedEntityService
    {
        private readonly IRepository<LocaleStringResource> _resourceRepository;
        private readonly IRepository<LocalizedProperty> _propertyRepository;
        private readonly ILanguageService _languageService;
        private readonly IWorkContext _workContext;

        public LocalizationService(IRepository<LocaleStringResource> resourceRepository, IRepository<LocalizedProperty> propertyRepository,
            ILanguageService languageService, IWorkContext workContext)
        {
            _resourceRepository = resourceRepository;
            _propertyRepository = propertyRepository;
            _languageService = languageService;
            _workContext = workContext;
        }

        public async Task<string> GetResourceAsync(string resourceKey)
        {
            var languageId = (await _workContext.GetWorkingLanguageAsync()).Id;
            var name = resourceKey.ToLowerInvariant();
            var resource = await Nop.Data.QueryableExtensions.FirstOrDefaultAsync(_resourceRepository.Table,
                r => r.LanguageId == languageId && r.ResourceName == name);
            return resource?.ResourceValue ?? resourceKey;
        }

        public async Task<TPropType> GetLocalizedAsync<TEntity, TPropType>(TEntity entity, Expression<Func<TEntity, TPropType>> keySelector,
            int? languageId = null, bool returnDefaultValue = true, bool ensureTwoPublishedLanguages = true)
            where TEntity : BaseEntity, ILocalizedEntity
        {
            var property = (PropertyInfo)((MemberExpression)keySelector.Body).Member;
            var id = languageId ?? (await _workContext.GetWorkingLanguageAsync()).Id;
            var localized = default(TPropType);
            // Because GetAllLanguagesAsync here also counts unpublished languages, one published
            // and one hidden language already allow localized values. The platform counts only
            // published languages for this check.
            var useLocalized = !ensureTwoPublishedLanguages || (await _languageService.GetAllLanguagesAsync()).Count > 1;
            if (id > 0 && useLocalized)
            {
                var value = await FindAsync(entity, property.Name, id);
                if (!string.IsNullOrEmpty(value?.LocaleValue))
                    localized = (TPropType)CommonHelper.To(value.LocaleValue, typeof(TPropType));
            }

            if (returnDefaultValue && (localized == null || (localized is string text && text.Length == 0)))
                localized = keySelector.Compile()(entity);
            return localized;
        }

        public async Task SaveLocalizedValueAsync<T, TPropType>(T entity, Expression<Func<T, TPropType>> keySelector, TPropType localeValue, int languageId)
            where T : BaseEntity, ILocalizedEntity
        {
            var key = ((MemberExpression)keySelector.Body).Member.Name;
            var value = CommonHelper.ToInvariantString(localeValue);
            var existing = await FindAsync(entity, key, languageId);
            if (existing != null && string.IsNullOrWhiteSpace(value))
                await _propertyRepository.DeleteAsync(existing);
            else if (existing != null)
            {
                existing.LocaleValue = value;
                await _propertyRepository.UpdateAsync(existing);
            }
            else if (!string.IsNullOrWhiteSpace(value))
                await _propertyRepository.InsertAsync(new LocalizedProperty
                { EntityId = entity.Id, LanguageId = languageId, LocaleKeyGroup = typeof(T).Name, LocaleKey = key, LocaleValue = value });
        }

        public async Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null)
        {
            foreach (var language in await _languageService.GetAllLanguagesAsync())
            {
                if (languageId.HasValue && language.Id != languageId)
                    continue;
                foreach (var (key, value) in resources)
                {
                    var name = key.ToLowerInvariant();
                    var existing = await Nop.Data.QueryableExtensions.FirstOrDefaultAsync(_resourceRepository.Table,
                        r => r.LanguageId == language.Id && r.ResourceName == name);
                    if (existing == null)
                        await _resourceRepository.InsertAsync(new LocaleStringResource { LanguageId = language.Id, ResourceName = name, ResourceValue = value });
                    else
                    {
                        existing.ResourceValue = value;
                        await _resourceRepository.UpdateAsync(existing);
                    }
                }
            }
        }

        public async Task DeleteLocaleResourcesAsync(IList<string> resourceNames, int? languageId = null)
        {
            var names = resourceNames.Select(n => n.ToLowerInvariant()).ToList();
            var resources = await _resourceRepository.Table
                .Where(r => names.Contains(r.ResourceName) && (!languageId.HasValue || r.LanguageId == languageId)).ToListAsync();
            foreach (var resource in resources)
                await _resourceRepository.DeleteAsync(resource);
        }

        private Task<LocalizedProperty> FindAsync(BaseEntity entity, string key, int languageId)
        {
            var group = entity.GetType().Name;
            return Nop.Data.QueryableExtensions.FirstOrDefaultAsync(_propertyRepository.Table, p =>
                p.EntityId == entity.Id && p.LanguageId == languageId && p.LocaleKeyGroup == group && p.LocaleKey == key);
        }
    }
}

namespace Nop.Services.Configuration
{
    public interface ISettingService
    {
        Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new();
        Task<ISettings> LoadSettingAsync(Type type, int storeId = 0);
        Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new();
        Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true) where T : ISettings, new();
        Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new();
        Task DeleteSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new();
        Task DeleteSettingAsync<T>() where T : ISettings, new();
        Task ClearCacheAsync();
    }

    /// <summary>Settings are stored one property a row, named "{type}.{property}" in lower case, per store; store 0 is the default.</summary>
    public class SettingService : ISettingService
    {
        private readonly IRepository<Setting> _settingRepository;

        public SettingService(IRepository<Setting> settingRepository) => _settingRepository = settingRepository;

        public static string GetKey(Type type, string propertyName) => $"{type.Name}.{propertyName}".ToLowerInvariant();

        public async Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new()
            => (T)await LoadSettingAsync(typeof(T), storeId);

        public async Task<ISettings> LoadSettingAsync(Type type, int storeId = 0)
        {
            var settings = (ISettings)Activator.CreateInstance(type);
            var prefix = type.Name.ToLowerInvariant() + ".";
            var rows = await _settingRepository.Table.Where(s => s.Name.StartsWith(prefix) && (s.StoreId == 0 || s.StoreId == storeId)).ToListAsync();
            foreach (var property in type.GetProperties().Where(p => p.CanWrite))
            {
                var key = GetKey(type, property.Name);
                var row = rows.FirstOrDefault(s => s.Name == key && s.StoreId == storeId) ?? rows.FirstOrDefault(s => s.Name == key && s.StoreId == 0);
                if (row != null)
                    property.SetValue(settings, CommonHelper.To(row.Value, property.PropertyType));
            }
            return settings;
        }

        public async Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new()
        {
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
                await SetAsync(GetKey(typeof(T), property.Name), CommonHelper.ToInvariantString(property.GetValue(settings)), storeId);
        }

        /// <summary>
        /// clearCache is ignored in this stub, because the stub keeps no cache.
        /// </summary>
        public Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true) where T : ISettings, new()
            => SetAsync(GetKey(keySelector), CommonHelper.ToInvariantString(keySelector.Compile()(settings)), storeId);

        public async Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new()
            => await FindAsync(GetKey(keySelector), storeId) != null;

        public async Task DeleteSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new()
        {
            var row = await FindAsync(GetKey(keySelector), storeId);
            if (row != null)
                await _settingRepository.DeleteAsync(row);
        }

        public async Task DeleteSettingAsync<T>() where T : ISettings, new()
        {
            var prefix = typeof(T).Name.ToLowerInvariant() + ".";
            foreach (var row in await _settingRepository.Table.Where(s => s.Name.StartsWith(prefix)).ToListAsync())
                await _settingRepository.DeleteAsync(row);
        }

        /// <summary>
        /// Does nothing in this stub, because settings are read from the repository on every load.
        /// The platform's setting service caches settings and clears that cache here.
        /// </summary>
        public Task ClearCacheAsync() => Task.CompletedTask;

        public Task<Setting> FindAsync(string key, int storeId)
            => Nop.Data.QueryableExtensions.FirstOrDefaultAsync(_settingRepository.Table, s => s.Name == key && s.StoreId == storeId);

        public async Task SetAsync(string key, string value, int storeId)
        {
            var row = await FindAsync(key, storeId);
            if (row == null)
                await _settingRepository.InsertAsync(new Setting { Name = key, Value = value ?? string.Empty, StoreId = storeId });
            else
            {
                row.Value = value ?? string.Empty;
                await _settingRepository.UpdateAsync(row);
            }
        }

        private static string GetKey<T, TPropType>(Expression<Func<T, TPropType>> keySelector)
            => GetKey(typeof(T), ((MemberExpression)keySelector.Body).Member.Name);
    }
}

namespace Nop.Services.Stores
{
    public interface IStoreService
    {
        Task<IList<Store>> GetAllStoresAsync();
    }

    public class StoreService : IStoreService
    {
        private readonly IRepository<Store> _storeRepository;

        public StoreService(IRepository<Store> storeRepository) => _storeRepository = storeRepository;

        public async Task<IList<Store>> GetAllStoresAsync()
            => await _storeRepository.Table.OrderBy(s => s.DisplayOrder).ThenBy(s => s.Id).ToListAsync();
    }

    /// <summary>Store mappings of the platform's own catalogue; the plug-in only hands the service on.</summary>
    public interface IStoreMappingService
    {
    }

    public class StoreMappingService : IStoreMappingService
    {
    }
}

namespace Nop.Services.Logging
{
    public interface ILogger
    {
        Task WarningAsync(string message, Exception exception = null);
    }

    public class DefaultLogger : ILogger
    {
        private readonly Microsoft.Extensions.Logging.ILogger<DefaultLogger> _logger;

        public DefaultLogger(Microsoft.Extensions.Logging.ILogger<DefaultLogger> logger) => _logger = logger;

        public Task WarningAsync(string message, Exception exception = null)
        {
            // Writes only to Microsoft.Extensions.Logging in this stub, unlike the platform's
            // logger, which stores log entries in its own database table.
            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(_logger, exception, "{Message}", message);
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Services.Events
{
    public interface IConsumer<T>
    {
        Task HandleEventAsync(T eventMessage);
    }

    public class EventPublisher : Nop.Core.Events.IEventPublisher
    {
        private readonly IServiceProvider _serviceProvider;

        public EventPublisher(IServiceProvider serviceProvider) => _serviceProvider = serviceProvider;

        public async Task PublishAsync<TEvent>(TEvent @event)
        {
            // A consumer that throws stops the loop here, and the exception reaches the caller.
            // The platform's publisher catches and logs each consumer's exception and goes on with
            // the remaining consumers.
            foreach (var consumer in _serviceProvider.GetServices<IConsumer<TEvent>>())
                await consumer.HandleEventAsync(@event);
        }
    }
}

namespace Nop.Services.Customers
{
    public interface ICustomerService
    {
        Task<bool> IsAdminAsync(Customer customer);
    }

    /// <summary>Sign-in is not rebuilt: the store's admin (customer 1) is the only customer.</summary>
    public class CustomerService : ICustomerService
    {
        public const int AdminCustomerId = 1;

        public Task<bool> IsAdminAsync(Customer customer) => Task.FromResult(customer?.Id == AdminCustomerId);
    }
}

namespace Nop.Services.Common
{
    public interface IGenericAttributeService
    {
        Task SaveAttributeAsync<TPropType>(BaseEntity entity, string key, TPropType value, int storeId = 0);
        Task<TPropType> GetAttributeAsync<TPropType>(BaseEntity entity, string key, int storeId = 0);
        Task<IList<GenericAttribute>> GetAttributesForEntityAsync(int entityId, string keyGroup);
        Task DeleteAttributeAsync(GenericAttribute attribute);
    }

    public class GenericAttributeService : IGenericAttributeService
    {
        private readonly IRepository<GenericAttribute> _repository;

        public GenericAttributeService(IRepository<GenericAttribute> repository) => _repository = repository;

        public async Task SaveAttributeAsync<TPropType>(BaseEntity entity, string key, TPropType value, int storeId = 0)
        {
            var group = entity.GetType().Name;
            var existing = (await GetAttributesForEntityAsync(entity.Id, group)).FirstOrDefault(a => a.Key == key && a.StoreId == storeId);
            var text = CommonHelper.ToInvariantString(value);
            // A null or empty value is updated or inserted as is in this stub. The platform's
            // service deletes an existing attribute for such a value and inserts nothing when none
            // exists.
            if (existing != null)
            {
                existing.Value = text;
                await _repository.UpdateAsync(existing);
            }
            else
                await _repository.InsertAsync(new GenericAttribute { EntityId = entity.Id, KeyGroup = group, Key = key, Value = text, StoreId = storeId });
        }

        public async Task<TPropType> GetAttributeAsync<TPropType>(BaseEntity entity, string key, int storeId = 0)
        {
            var attribute = (await GetAttributesForEntityAsync(entity.Id, entity.GetType().Name)).FirstOrDefault(a => a.Key == key && a.StoreId == storeId);
            return attribute == null ? default : (TPropType)CommonHelper.To(attribute.Value, typeof(TPropType));
        }

        public async Task<IList<GenericAttribute>> GetAttributesForEntityAsync(int entityId, string keyGroup)
            => await _repository.Table.Where(a => a.EntityId == entityId && a.KeyGroup == keyGroup).ToListAsync();

        public Task DeleteAttributeAsync(GenericAttribute attribute) => _repository.DeleteAsync(attribute);
    }
}

namespace Nop.Services.Plugins
{
    public interface IPlugin
    {
        string SystemName { get; }
        string FriendlyName { get; }
        string GetConfigurationPageUrl();
        Task InstallAsync();
        Task UninstallAsync();
    }

    public interface IWidgetPlugin : IPlugin
    {
        Task<IList<string>> GetWidgetZonesAsync();
        string GetWidgetViewComponentName(string widgetZone);
    }

    public interface IAdminMenuPlugin : IPlugin
    {
        Task ManageSiteMapAsync(SiteMapNode rootNode);
    }
}

namespace Nop.Services.Messages
{
    public interface INotificationService
    {
        void SuccessNotification(string message);
        void ErrorNotification(string message);
    }

    /// <summary>Keeps notifications in TempData until the next page shows them.</summary>
    public class NotificationService : INotificationService
    {
        public const string TempDataKey = "nop.notifications";
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ITempDataDictionaryFactory _tempDataDictionaryFactory;

        public NotificationService(IHttpContextAccessor httpContextAccessor, ITempDataDictionaryFactory tempDataDictionaryFactory)
        {
            _httpContextAccessor = httpContextAccessor;
            _tempDataDictionaryFactory = tempDataDictionaryFactory;
        }

        public void SuccessNotification(string message) => Add("success", message);

        public void ErrorNotification(string message) => Add("error", message);

        private void Add(string type, string message)
        {
            var tempData = _tempDataDictionaryFactory.GetTempData(_httpContextAccessor.HttpContext);
            var list = tempData.TryGetValue(TempDataKey, out var stored) && stored is string json
                ? JsonSerializer.Deserialize<List<string[]>>(json) : new List<string[]>();
            // The message is stored as given. The platform's notification service HTML-encodes it
            // by default before keeping it.
            list.Add(new[] { type, message });
            tempData[TempDataKey] = JsonSerializer.Serialize(list);
        }
    }
}
