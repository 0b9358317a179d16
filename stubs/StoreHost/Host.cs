// Stand-in store host: seed data, the public home page with every widget zone, and the admin
// area's menu and plug-ins page (Install, Uninstall, Configure).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using Microsoft.AspNetCore.Mvc;
using Nop.Core.Domain.Cms;
using Nop.Core.Domain.Configuration;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Microsoft.Extensions.Configuration;
using Nop.Data;
using Nop.Data.Migrations;
using Nop.Core;
using Nop.Services.Common;
using Nop.Services.Configuration;
using Nop.Web.Framework;
using Nop.Services.Plugins;
using Nop.Web.Framework.Infrastructure;
using Nop.Web.Framework.Menu;

namespace StoreHost
{
    public static class Seed
    {
        public static async Task RunAsync(NopDataConnection data)
        {
            if (!data.GetTable<Store>().Any())
            {
                await data.InsertAsync(new Store { Name = "Main store", Url = "http://127.0.0.1:5080/", Hosts = "127.0.0.1", DisplayOrder = 1 });
                await data.InsertAsync(new Store { Name = "Second store", Url = "http://localhost:5080/", Hosts = "localhost", DisplayOrder = 2 });
            }
            if (!data.GetTable<Language>().Any())
            {
                await data.InsertAsync(new Language { Name = "English", LanguageCulture = "en-US", DisplayOrder = 1 });
                await data.InsertAsync(new Language { Name = "Deutsch", LanguageCulture = "de-DE", DisplayOrder = 2 });
            }
            // The host's own text that the plug-in asks for.
            if (!data.GetTable<LocaleStringResource>().Any(r => r.ResourceName == "admin.configuration.updated"))
                await data.InsertAsync(new LocaleStringResource { LanguageId = 1, ResourceName = "admin.configuration.updated", ResourceValue = "The configuration has been updated." });
        }
    }

    /// <summary>Keeps the installed plug-ins' system names in one setting row.</summary>
    public static class InstalledPlugins
    {
        /// <summary>
        /// In this stub, installed plug-ins are kept as a comma-separated list in one setting row,
        /// and Install and Uninstall take effect at once; nopCommerce records them in its plugins
        /// file and applies them after the application restarts.
        /// </summary>
        private const string Key = "storehost.installedplugins";

        public static Task<List<string>> GetAsync(IRepository<Setting> settings) => Task.FromResult(
            (settings.Table.FirstOrDefault(s => s.Name == Key)?.Value ?? string.Empty)
                .Split(',', System.StringSplitOptions.RemoveEmptyEntries).ToList());

        public static async Task SetAsync(IRepository<Setting> settings, List<string> names)
        {
            var row = settings.Table.FirstOrDefault(s => s.Name == Key);
            if (row == null)
                await settings.InsertAsync(new Setting { Name = Key, Value = string.Join(",", names) });
            else
            {
                row.Value = string.Join(",", names);
                await settings.UpdateAsync(row);
            }
        }
    }

    public class HomeController : Controller
    {
        public async Task<IActionResult> Index([FromServices] IEnumerable<IPlugin> plugins, [FromServices] IRepository<Setting> settings,
            [FromServices] WidgetSettings widgetSettings)
        {
            var installed = await InstalledPlugins.GetAsync(settings);
            var widgets = plugins.OfType<IWidgetPlugin>()
                .Where(p => installed.Contains(p.SystemName) && widgetSettings.ActiveWidgetSystemNames.Contains(p.SystemName)).ToList();
            var zones = new List<(string Zone, string Component)>();
            foreach (var zone in PublicWidgetZones.All)
                foreach (var widget in widgets)
                    if ((await widget.GetWidgetZonesAsync()).Contains(zone) && widget.GetWidgetViewComponentName(zone) is string component)
                        zones.Add((zone, component));
            return View(zones);
        }
    }

    [Area("Admin")]
    public class AdminController : Controller
    {
        private readonly IEnumerable<IPlugin> _plugins;
        private readonly IRepository<Setting> _settings;
        private readonly string _connectionString;

        public AdminController(IEnumerable<IPlugin> plugins, IRepository<Setting> settings, IConfiguration configuration)
        {
            _plugins = plugins;
            _settings = settings;
            _connectionString = configuration.GetConnectionString("Default");
        }

        public async Task<IActionResult> Index()
        {
            ViewBag.Installed = await InstalledPlugins.GetAsync(_settings);
            return View(_plugins.ToList());
        }

        [HttpPost]
        public async Task<IActionResult> Install(string systemName)
        {
            var installed = await InstalledPlugins.GetAsync(_settings);
            if (!installed.Contains(systemName))
            {
                var plugin = _plugins.First(p => p.SystemName == systemName);
                MigrationManager.ApplyUpMigrations(plugin.GetType().Assembly, _connectionString);
                await plugin.InstallAsync();
                installed.Add(systemName);
                await InstalledPlugins.SetAsync(_settings, installed);
            }
            return RedirectToAction(nameof(Index));
        }

        [HttpPost]
        public async Task<IActionResult> ChangeStoreScope(int storeId, string returnUrl, [FromServices] IGenericAttributeService attributes,
            [FromServices] IWorkContext workContext)
        {
            await attributes.SaveAttributeAsync(await workContext.GetCurrentCustomerAsync(), WebStoreContext.StoreScopeAttribute, storeId);
            return LocalRedirect(returnUrl);
        }

        [HttpPost]
        public async Task<IActionResult> Uninstall(string systemName)
        {
            var installed = await InstalledPlugins.GetAsync(_settings);
            if (installed.Remove(systemName))
            {
                var plugin = _plugins.First(p => p.SystemName == systemName);
                await plugin.UninstallAsync();
                MigrationManager.ApplyDownMigrations(plugin.GetType().Assembly, _connectionString);
                await InstalledPlugins.SetAsync(_settings, installed);
            }
            return RedirectToAction(nameof(Index));
        }
    }

    /// <summary>The admin menu: the root node filled by the installed plug-ins.</summary>
    public class AdminMenuViewComponent : ViewComponent
    {
        private readonly IEnumerable<IPlugin> _plugins;
        private readonly IRepository<Setting> _settings;

        public AdminMenuViewComponent(IEnumerable<IPlugin> plugins, IRepository<Setting> settings)
        {
            _plugins = plugins;
            _settings = settings;
        }

        public async Task<IViewComponentResult> InvokeAsync()
        {
            // The root has no child nodes here, whereas nopCommerce fills it from its sitemap file
            // before plug-ins see it, so a plug-in that looks for a child node finds none.
            var root = new SiteMapNode { Title = "Admin" };
            var installed = await InstalledPlugins.GetAsync(_settings);
            foreach (var plugin in _plugins.OfType<IAdminMenuPlugin>().Where(p => installed.Contains(p.SystemName)))
                await plugin.ManageSiteMapAsync(root);
            return View(root);
        }
    }
}
