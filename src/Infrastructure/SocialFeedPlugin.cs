/*
 * Defines the extension as an admin widget plugin. It hands its admin menu, menu resource key,
 * system name and store link to the base class. It points the configure button at the settings
 * page and renders the SocialFeed view component in every widget zone. Installing adds this entity
 * type's mappings and entity settings and switches the widget on in the store's widget settings.
 * Uninstalling removes the mappings and entity settings and then runs the base cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nop.Core.Domain.Cms;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using ObneRia.Nop.EntitySettings.Services.Install;
using ObneRia.Nop.Framework.Plugin;
using ObneRia.Nop.Mappings.Services;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure
{
    public class SocialFeedPlugin : BaseAdminWidgetPluginnorveRia
    {
        private readonly ISettingService _settingService;
        private readonly IEntitySettingsInstallerService _entitySettingsInstallerService;
        private readonly IMappingInstallerService _mappingInstallerService;
        private readonly WidgetSettings _widgetSettings;

        private static bool IsTrialVersion => false;

        /// <summary>
        /// Menu Items
        /// </summary>
        private static readonly List<MenuItemnorveRia> MenuItems = new List<MenuItemnorveRia>
        {
            new MenuItemnorveRia
            {
                // SubMenuName is a localization resource key and SubMenuRelativePath a
                // controller/action path under the admin area; the three entries form the submenu
                // in this order.
                SubMenuName = "ObneRia.SocialFeed.Admin.Submenus.Settings",
                SubMenuRelativePath = "SocialFeedSettingsAdmin/Settings"
            },
            new MenuItemnorveRia
            {
                SubMenuName = "ObneRia.SocialFeed.Admin.Submenus.SocialNetworks",
                SubMenuRelativePath = "SocialNetworkAdmin/List"
            },
            new MenuItemnorveRia
            {
                SubMenuName = "ObneRia.SocialFeed.Admin.Submenus.SocialFeed",
                SubMenuRelativePath = "SocialFeedAdmin/List"
            }
        };

        public SocialFeedPlugin(ISettingService settingService,
            IEntitySettingsInstallerService entitySettingsInstallerService,
            IMappingInstallerService mappingInstallerService,
            WidgetSettings widgetSettings)
            : base(MenuItems, "ObneRia.Plugins.SocialFeed.Admin.Menu.MenuName", Plugin.SystemName, IsTrialVersion,
                Plugin.UrlInStore)
        {
            _settingService = settingService;
            _entitySettingsInstallerService = entitySettingsInstallerService;
            _mappingInstallerService = mappingInstallerService;
            _widgetSettings = widgetSettings;
        }

        public override string GetConfigurationPageUrl()
        {
            // StoreLocation is the store's base URL, so the result is an absolute address ending
            // in Admin/SocialFeedSettingsAdmin/Settings.
            return base.StoreLocation + "Admin/SocialFeedSettingsAdmin/Settings";
        }

        public override string GetWidgetViewComponentName(string widgetZone)
        {
            // The zone argument is not used, so every zone the widget is placed in renders the
            // same view component.
            return "SocialFeed";
        }

        protected async override Task UninstallAdditionalSettingsAsync()
        {
            // Mappings and entity settings tied to this entity type are removed before the base
            // cleanup runs.
            await _mappingInstallerService.UnInstallMappingsForEntityAsync(Plugin.EntityType);

            await _entitySettingsInstallerService.UnInstallEntitySettingsForEntityAsync(Plugin.EntityType);

            await base.UninstallAdditionalSettingsAsync();
        }

        protected async override Task InstallAdditionalSettingsAsync()
        {
            await _mappingInstallerService.InstallMappingsForEntityAsync(Plugin.EntityType);

            await _entitySettingsInstallerService.InstallEntitySettingsForEntityAsync(Plugin.EntityType);

            // Adding the system name to ActiveWidgetSystemNames turns the widget on right after
            // install. The Contains check keeps a reinstall from adding a second copy, and the
            // settings are saved only when the list actually changed.
            if (!_widgetSettings.ActiveWidgetSystemNames.Contains(Plugin.SystemName))
            {
                _widgetSettings.ActiveWidgetSystemNames.Add(Plugin.SystemName);

                await _settingService.SaveSettingAsync(_widgetSettings);
            }
        }
    }
}
