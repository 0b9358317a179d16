/*
 * Shows and saves the plugin's per-store settings form for the feed, the social page and the
 * header menu zone. The GET action loads SocialFeedSettings for the active store scope, maps them
 * to the model and builds the header menu zone dropdown. It also fills the per-store override
 * flags when one store is selected. The POST action first adds the plugin to the shared
 * active-widget list if the feed is being turned on. It then saves the three values through
 * StoreScopeSettingsHelper, clears the setting cache and redirects back to the GET action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Core;
using Nop.Core.Domain.Cms;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using ObneRia.Nop.Framework;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Framework.Areas.Admin.Controllers;
using ObneRia.Nop.Framework.Areas.Admin.Helpers;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Extensions;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Controllers
{
    [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
    public class SocialFeedSettingsAdminController : Base7SpikesAdminController
    {
        private readonly ISettingService _settingService;
        private readonly ILocalizationService _localizationService;
        private readonly IInstallHelper _installHelper;
        private readonly WidgetSettings _widgetSettings;

        public SocialFeedSettingsAdminController(
            ISettingService settingService,
            ILocalizationService localizationService,
            IInstallHelper installHelper,
            WidgetSettings widgetSettings)
        {
            this._settingService = settingService;
            this._localizationService = localizationService;
            this._installHelper = installHelper;
            this._widgetSettings = widgetSettings;
        }

        public async Task<ActionResult> Settings()
        {
            var activeStoreScopeConfiguration = await StoreContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<SocialFeedSettings>(activeStoreScopeConfiguration);
            var model = settings.ToModel();
            model.ActiveStoreScopeConfiguration = activeStoreScopeConfiguration;

            // The checkbox shows on only when the stored flag is true and the plugin is in the
            // active-widget list; a stored true with the widget missing from that list shows as
            // off.
            model.EnableSocialFeed = model.EnableSocialFeed &&
                _widgetSettings.ActiveWidgetSystemNames.Contains(Plugin.SystemName);

            // Scope 0 is the all-stores view in the store platform, where there is nothing to override,
            // so the override flags stay at their defaults.
            if (activeStoreScopeConfiguration > 0)
            {
                var storeScopeSettingHelper = new StoreScopeSettingsHelper<SocialFeedSettings>(settings,
                    activeStoreScopeConfiguration, _settingService);
                model.EnableSocialFeed_OverrideForStore = await storeScopeSettingHelper
                    .SettingExistsAsync(x => x.EnableSocialFeed);
                model.EnableSocialPage_OverrideForStore = await storeScopeSettingHelper
                    .SettingExistsAsync(x => x.EnableSocialPage);
                model.HeaderMenuIntegration_OverrideForStore = await storeScopeSettingHelper
                    .SettingExistsAsync(x => x.HeaderMenuIntegration);
            }

            // Zones whose value starts with "mob_" are dropped. The leading "None" entry has value
            // "0", so it always survives this filter.
            model.AvailableWidgetZonesForHeaderMenu = (await GetSupportedWidgetZonesForSpecificPageAsync("SupportedWidgetZones_HeaderMenu", activeStoreScopeConfiguration))
                .Where(x => !x.Value.StartsWith(Plugin.MobileHeaderMenuWidgetZonePrefix)).ToList();

            return View(AdminViews.SocialFeedSettingsView, model);
        }

        [HttpPost]
        public async Task<ActionResult> Settings(SocialFeedSettingsModel model)
        {
            // Only turning the feed on changes the widget list; posting it off leaves the list as
            // it is.
            if (model.EnableSocialFeed && !this._widgetSettings.ActiveWidgetSystemNames.Contains(Plugin.SystemName))
            {
                this._widgetSettings.ActiveWidgetSystemNames.Add(Plugin.SystemName);
                // Widget settings are saved with store id 0, so the plugin becomes active for
                // every store at once.
                await _settingService.SaveSettingAsync(this._widgetSettings, 0);
            }

            var activeStoreScopeConfiguration = await StoreContext.GetActiveStoreScopeConfigurationAsync();
            // The entity comes straight from the posted model rather than from stored settings.
            // Each field then reaches storage only through the matching SaveStoreSettingAsync call
            // below.
            var settings = model.ToEntity();
            var storeScopeSettingHelper = new StoreScopeSettingsHelper<SocialFeedSettings>(settings,
                activeStoreScopeConfiguration, _settingService);

            await storeScopeSettingHelper.SaveStoreSettingAsync(model.EnableSocialFeed_OverrideForStore,
                x => x.EnableSocialFeed);
            await storeScopeSettingHelper.SaveStoreSettingAsync(model.EnableSocialPage_OverrideForStore,
                x => x.EnableSocialPage);
            await storeScopeSettingHelper.SaveStoreSettingAsync(model.HeaderMenuIntegration_OverrideForStore,
                x => x.HeaderMenuIntegration);

            // Clearing the cache runs after all saves, so the redirected GET reads the new values
            // rather than cached ones.
            await this._settingService.ClearCacheAsync();

            SuccessNotification(await _localizationService.GetResourceAsync("Admin.Configuration.Updated"));

            return RedirectToAction("Settings");
        }

        /// <summary>
        /// Builds the dropdown with a localized "None" item (value "0") first. Each supported zone
        /// name follows, used as both text and value, in the order the install helper returns them;
        /// an empty zone list yields only "None".
        /// </summary>
        [NonAction]
        private async Task<IList<SelectListItem>> GetSupportedWidgetZonesForSpecificPageAsync(
            string supportedWidgetZonesFileName, int storeScope)
        {
            IList<SelectListItem> items = new List<SelectListItem>
            {
                new SelectListItem
                {
                    Text = await _localizationService.GetResourceAsync(
                        "ObneRia.SocialFeed.Admin.Settings.WidgetZones.None"),
                    Value = "0"
                }
            };

            var supportedWidgetZones = (await this._installHelper
                .GetSupportedWidgetZonesAsync(Plugin.SystemName, supportedWidgetZonesFileName, storeScope)).ToList();

            foreach (var supportedWidgetZone in supportedWidgetZones)
            {
                items.Add(new SelectListItem()
                {
                    Text = supportedWidgetZone,
                    Value = supportedWidgetZone,
                });
            }

            return items;
        }
    }
}
