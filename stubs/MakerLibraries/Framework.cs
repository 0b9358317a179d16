// Stand-in for the plug-in maker's ObneRia.Nop.Framework library, written from its callers in the
// plug-in: base widget plug-in with admin menu and resource install, base admin controller, admin
// authorisation, AutoMapper configuration, dependency registrar, route provider, theme paths,
// install helper, store scope settings helper and base schema migration.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using AutoMapper;
using FluentMigrator;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Configuration;
using Nop.Core.Infrastructure;
using Nop.Data.Migrations;
using Nop.Services.Configuration;
using Nop.Services.Customers;
using Nop.Services.Localization;
using Nop.Services.Messages;
using Nop.Services.Plugins;
using Nop.Services.Stores;
using Nop.Web.Framework.Controllers;
using Nop.Web.Framework.Infrastructure;
using Nop.Web.Framework.Menu;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.Routing;

namespace ObneRia.Nop.Framework.Domain.Enums
{
    public enum EntityType
    {
        SocialFeed = 1
    }
}

namespace ObneRia.Nop.Framework
{
    public interface IInstallHelper
    {
        Task<IEnumerable<string>> GetSupportedWidgetZonesAsync(string pluginSystemName, string supportedWidgetZonesFileName, int storeScope);
    }

    /// <summary>Reads the zones, one a line, from the file of that name in the plug-in's folder.</summary>
    public class InstallHelper : IInstallHelper
    {
        private readonly INopFileProvider _fileProvider;

        public InstallHelper(INopFileProvider fileProvider) => _fileProvider = fileProvider;

        public async Task<IEnumerable<string>> GetSupportedWidgetZonesAsync(string pluginSystemName, string supportedWidgetZonesFileName, int storeScope)
        {
            var path = _fileProvider.MapPath($"~/Plugins/{pluginSystemName}/{supportedWidgetZonesFileName}.txt");
            if (!File.Exists(path))
                return Enumerable.Empty<string>();
            return (await File.ReadAllLinesAsync(path)).Select(line => line.Trim()).Where(line => line.Length > 0).ToList();
        }
    }
}

namespace ObneRia.Nop.Framework.Plugin
{
    public class MenuItemnorveRia
    {
        public string SubMenuName { get; set; }
        public string SubMenuRelativePath { get; set; }
    }

    /// <summary>
    /// A widget plug-in with an admin menu. Install adds the locale resources of the plug-in's
    /// Resources.txt ("key=value" lines) and its hook; uninstall runs its hook, which ends in the
    /// base cleanup of the plug-in's settings classes and resources.
    /// </summary>
    public abstract class BaseAdminWidgetPluginnorveRia : IWidgetPlugin, IAdminMenuPlugin
    {
        private readonly IList<MenuItemnorveRia> _menuItems;
        private readonly string _menuNameResourceKey;

        protected BaseAdminWidgetPluginnorveRia(IList<MenuItemnorveRia> menuItems, string menuNameResourceKey, string systemName,
            bool isTrialVersion, string urlInStore)
        {
            _menuItems = menuItems;
            _menuNameResourceKey = menuNameResourceKey;
            SystemName = systemName;
        }

        public string SystemName { get; }
        public string FriendlyName => SystemName;
        protected string StoreLocation => EngineContext.Resolve<IWebHelper>().GetStoreLocation();

        public virtual string GetConfigurationPageUrl() => StoreLocation + "Admin";

        public virtual string GetWidgetViewComponentName(string widgetZone) => null;

        public Task<IList<string>> GetWidgetZonesAsync() => Task.FromResult(PublicWidgetZones.All);

        public async Task ManageSiteMapAsync(SiteMapNode rootNode)
        {
            var localizationService = EngineContext.Resolve<ILocalizationService>();
            var node = new SiteMapNode { SystemName = SystemName, Title = await localizationService.GetResourceAsync(_menuNameResourceKey) };
            foreach (var item in _menuItems)
                node.ChildNodes.Add(new SiteMapNode
                {
                    Title = await localizationService.GetResourceAsync(item.SubMenuName),
                    Url = StoreLocation + "Admin/" + item.SubMenuRelativePath
                });
            rootNode.ChildNodes.Add(node);
        }

        public async Task InstallAsync()
        {
            await EngineContext.Resolve<ILocalizationService>().AddOrUpdateLocaleResourceAsync(ReadResources());
            await InstallAdditionalSettingsAsync();
        }

        public async Task UninstallAsync() => await UninstallAdditionalSettingsAsync();

        protected virtual Task InstallAdditionalSettingsAsync() => Task.CompletedTask;

        protected virtual async Task UninstallAdditionalSettingsAsync()
        {
            var settingService = EngineContext.Resolve<ISettingService>();
            var deleteSettings = typeof(ISettingService).GetMethods().Single(m => m.Name == nameof(ISettingService.DeleteSettingAsync) && m.GetParameters().Length == 0);
            foreach (var settingsType in GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(ISettings).IsAssignableFrom(t)
                && t.GetInterfaces().All(i => i.Namespace?.StartsWith("ObneRia.Nop.EntitySettings") != true)))
                await (Task)deleteSettings.MakeGenericMethod(settingsType).Invoke(settingService, null);
            await EngineContext.Resolve<ILocalizationService>().DeleteLocaleResourcesAsync(ReadResources().Keys.ToList());
        }

        private Dictionary<string, string> ReadResources()
        {
            var path = EngineContext.Resolve<INopFileProvider>().MapPath($"~/Plugins/{SystemName}/Resources.txt");
            return File.ReadAllLines(path).Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2)
                .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
        }
    }
}

namespace ObneRia.Nop.Framework.Theme
{
    public static class ThemeHelper
    {
        public const string ThemeName = "DefaultClean";

        /// <summary>Fills the {0} slot of a plug-in view path with the store's theme folder.</summary>
        public static Task<string> GetPluginViewPathAsync(string pluginFolderName, string viewPath)
            => Task.FromResult(string.Format(viewPath, "Themes/" + ThemeName));
    }
}

namespace ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes
{
    /// <summary>Lets only the store's admin reach the plug-in's admin actions.</summary>
    public class ManagePluginsAdminAuthorizeAttribute : TypeFilterAttribute
    {
        public ManagePluginsAdminAuthorizeAttribute(string pluginSystemName, bool ignore = false)
            : base(typeof(ManagePluginsAdminAuthorizeFilter)) => Arguments = new object[] { ignore };

        private class ManagePluginsAdminAuthorizeFilter : IAsyncAuthorizationFilter
        {
            private readonly bool _ignore;
            private readonly IWorkContext _workContext;
            private readonly ICustomerService _customerService;

            public ManagePluginsAdminAuthorizeFilter(bool ignore, IWorkContext workContext, ICustomerService customerService)
            {
                _ignore = ignore;
                _workContext = workContext;
                _customerService = customerService;
            }

            public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
            {
                if (!_ignore && !await _customerService.IsAdminAsync(await _workContext.GetCurrentCustomerAsync()))
                    context.Result = new ForbidResult();
            }
        }
    }
}

namespace ObneRia.Nop.Framework.Areas.Admin.Controllers
{
    public abstract class Base7SpikesAdminController : BaseAdminController
    {
        protected Base7SpikesAdminController()
        {
        }

        protected Base7SpikesAdminController(IStoreService storeService, IStoreMappingService storeMappingService)
        {
            _storeService = storeService;
        }

        private IStoreService _storeService;
        protected IStoreService StoreService => _storeService ??= EngineContext.Resolve<IStoreService>();
        protected IStoreContext StoreContext => EngineContext.Resolve<IStoreContext>();
        protected JsonResult EmptyJson => Json(null);

        protected void SuccessNotification(string message) => EngineContext.Resolve<INotificationService>().SuccessNotification(message);

        protected void ErrorNotification(string message) => EngineContext.Resolve<INotificationService>().ErrorNotification(message);

        /// <summary>Keeps the posted selected tab for the next page.</summary>
        protected void SaveSelectedTabName()
        {
            // Only the root tab is kept here. nopCommerce's BaseController.SaveSelectedTabName
            // also keeps each child tab posted under a selected-tab-name- prefix, and can keep the
            // name for the current request only.
            if (Request.HasFormContentType && Request.Form.TryGetValue("selected-tab-name", out var tab))
                TempData["nop.selected-tab-name"] = tab.ToString();
        }

        /// <summary>Adds one locale per language, filled by the callback when one is given.</summary>
        protected async Task AddLocalesAsync<TLocalizedModel>(ILanguageService languageService, IList<TLocalizedModel> locales,
            Func<TLocalizedModel, int, Task> configure = null) where TLocalizedModel : ILocalizedLocaleModel, new()
        {
            foreach (var language in await languageService.GetAllLanguagesAsync(true))
            {
                var locale = new TLocalizedModel { LanguageId = language.Id };
                if (configure != null)
                    await configure(locale, language.Id);
                locales.Add(locale);
            }
        }
    }
}

namespace ObneRia.Nop.Framework.Areas.Admin.Helpers
{
    /// <summary>Saves or reads one setting for the store scope: an override saves it for the store, none removes the store's value.</summary>
    public class StoreScopeSettingsHelper<T> where T : ISettings, new()
    {
        private readonly T _settings;
        private readonly int _storeScope;
        private readonly ISettingService _settingService;

        public StoreScopeSettingsHelper(T settings, int storeScope, ISettingService settingService)
        {
            _settings = settings;
            _storeScope = storeScope;
            _settingService = settingService;
        }

        public Task<bool> SettingExistsAsync<TPropType>(Expression<Func<T, TPropType>> keySelector)
            => _settingService.SettingExistsAsync(_settings, keySelector, _storeScope);

        public async Task SaveStoreSettingAsync<TPropType>(bool overrideForStore, Expression<Func<T, TPropType>> keySelector)
        {
            if (overrideForStore || _storeScope == 0)
                await _settingService.SaveSettingAsync(_settings, keySelector, _storeScope, false);
            else
                await _settingService.DeleteSettingAsync(_settings, keySelector, _storeScope);
        }
    }
}

namespace ObneRia.Nop.Framework.AutoMapper
{
    /// <summary>One shared AutoMapper configuration: maps are added at registration, the mapper is built on first use.</summary>
    public static class AutoMapperConfigurationnorveRia
    {
        private static IMapper _mapper;

        public static MapperConfigurationExpression MapperConfigurationExpression { get; } = new MapperConfigurationExpression();

        public static IMapper Mapper => _mapper ??= new MapperConfiguration(MapperConfigurationExpression).CreateMapper();

        public static TDestination MapTo<TSource, TDestination>(this TSource source) => Mapper.Map<TSource, TDestination>(source);
    }
}

namespace ObneRia.Nop.Framework.DependancyRegistrar
{
    using ObneRia.Nop.Framework.AutoMapper;

    public abstract class BaseDependancyRegistrarnorveRia : IDependencyRegistrar
    {
        public void Register(IServiceCollection services)
        {
            CreateModelMappings();
            RegisterPluginServices(services);
        }

        protected virtual void CreateModelMappings()
        {
        }

        protected virtual void RegisterPluginServices(IServiceCollection services)
        {
        }

        /// <summary>Maps the source to its model and back.</summary>
        protected void CreateMvcModelMap<TSource, TDestination>()
        {
            AutoMapperConfigurationnorveRia.MapperConfigurationExpression.CreateMap<TSource, TDestination>();
            AutoMapperConfigurationnorveRia.MapperConfigurationExpression.CreateMap<TDestination, TSource>();
        }
    }
}

namespace ObneRia.Nop.Framework.Routing
{
    public abstract class BaseRouteProvider : IRouteProvider
    {
        private readonly bool _registerRoutesAccessibleByName;

        protected BaseRouteProvider(bool registerRoutesAccessibleByName) => _registerRoutesAccessibleByName = registerRoutesAccessibleByName;

        protected abstract string PluginSystemName { get; }

        public int Priority => 0;

        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            if (_registerRoutesAccessibleByName)
                RegisterRoutesAccessibleByNameAsync(endpointRouteBuilder).GetAwaiter().GetResult();
        }

        protected virtual Task RegisterRoutesAccessibleByNameAsync(IEndpointRouteBuilder routes) => Task.CompletedTask;

        /// <summary>The host has no language segment in its URLs, so the pattern is empty.</summary>
        protected Task<string> GetRouteLanguagePatternAsync(IEndpointRouteBuilder routes) => Task.FromResult(string.Empty);
    }
}

namespace ObneRia.Nop.Framework.Migrations
{

    public abstract class BasenorveRiaSchemaMigration : Migration
    {
        private readonly IMigrationManager _migrationManager;

        protected BasenorveRiaSchemaMigration(IMigrationManager migrationManager) => _migrationManager = migrationManager;

        /// <summary>Creates the table from the entity, or adds the columns a table made by an older version lacks.</summary>
        protected void CreateOrUpdateTableIfExist<TEntity>(string tableName) where TEntity : BaseEntity
        {
            if (!Schema.Table(tableName).Exists())
            {
                _migrationManager.BuildTable<TEntity>(Create, tableName);
                return;
            }
            foreach (var property in typeof(TEntity).GetProperties().Where(p => p.CanWrite && !Schema.Table(tableName).Column(p.Name).Exists()))
                Alter.Table(tableName).AddColumn(property.Name).AsCustom(ColumnType(property)).Nullable();
        }

        protected void DeleteTablesIfExist(string[] tableNames)
        {
            foreach (var tableName in tableNames.Where(name => Schema.Table(name).Exists()))
                Delete.Table(tableName);
        }

        private static string ColumnType(PropertyInfo property)
        {
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            return type == typeof(string) ? "text" : type == typeof(bool) ? "boolean" : type == typeof(DateTime) ? "timestamp" : "integer";
        }
    }
}
