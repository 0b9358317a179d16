/*
 * Renders social feeds in a widget zone, or a link to the social page in the header menu zone. A
 * cached set of zones that have any widget mapping for the plugin's entity type lets unmapped
 * zones return empty content before any feed is loaded. For mapped zones, feed models are built
 * for the current store, cached per zone and store, and passed to the SocialFeed view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Nop.Core;
using Nop.Core.Caching;
using ObneRia.Nop.Mappings.Domain;
using ObneRia.Nop.Mappings.Services;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Helpers;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure;
using ObneRia.Nop.Plugins.SocialFeed.Models;
using ObneRia.Nop.Plugins.SocialFeed.ModelBuilders;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using Constants = ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Components
{
    [ViewComponent(Name = "SocialFeed")]
    public class SocialFeedComponent : ViewComponent
    {
        private readonly IStaticCacheManager _staticCacheManager;
        private readonly IEntityWidgetMappingService _entityWidgetMappingService;
        private readonly IStoreContext _storeContext;
        private readonly ISocialFeedService _socialFeedService;
        private readonly ISocialFeedModelBuilder _socialFeedModelBuilder;
        private readonly SocialFeedSettings _socialFeedSettings;

        public SocialFeedComponent(IStaticCacheManager staticCacheManager, IEntityWidgetMappingService entityWidgetMappingService, IStoreContext storeContext, ISocialFeedService socialFeedService,
            ISocialFeedModelBuilder socialFeedModelBuilder, SocialFeedSettings socialFeedSettings)
        {
            this._entityWidgetMappingService = entityWidgetMappingService;
            this._storeContext = storeContext;
            this._socialFeedService = socialFeedService;
            this._socialFeedSettings = socialFeedSettings;
            this._staticCacheManager = staticCacheManager;
            this._socialFeedModelBuilder = socialFeedModelBuilder;
        }

        public async Task<IViewComponentResult> InvokeAsync(string widgetZone)
        {
            // With feeds switched off, every zone renders nothing, the header menu link included.
            if (!this._socialFeedSettings.EnableSocialFeed)
            {
                return Content(string.Empty);
            }

            // Matches the configured zone or its mob_ prefixed form, ignoring case. For example, a
            // setting of header_menu also matches MOB_HEADER_MENU.
            if (string.Equals(widgetZone, this._socialFeedSettings.HeaderMenuIntegration, System.StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(widgetZone, Constants.Plugin.MobileHeaderMenuWidgetZonePrefix + this._socialFeedSettings.HeaderMenuIntegration, System.StringComparison.InvariantCultureIgnoreCase))
            {
                var viewPathForSocialPageLink = await ViewPathHelper.GetViewPath(Constants.Views.SocialPageLinkInMenu);
                return View(viewPathForSocialPageLink);
            }

            // The key has no zone or store part, so one dictionary serves every zone and store
            // until the cache entry is removed.
            var cacheKeyWidgetDictionary = this._staticCacheManager.PrepareKeyForDefaultCache(Constants.CacheKeys.WidgetDictionaryCacheKey);
            var widgetZonesGroupedDictionary = await this._staticCacheManager.GetAsync(
                cacheKeyWidgetDictionary, 
                async () =>
            {
                var entityWidgetMappings = await this._entityWidgetMappingService.GetAllEntityWidgetMappingsByEntityTypeAsync(Constants.Plugin.EntityType);
                // Grouping by zone leaves one key per zone, and only the keys are read, so the
                // dictionary works as a set of mapped zones.
                return entityWidgetMappings.GroupBy(x => x.WidgetZone).ToDictionary(x => x.Key, y => true);
            });

            if (!widgetZonesGroupedDictionary.ContainsKey(widgetZone))
            {
                return Content(string.Empty);
            }

            // The store id is part of the cache key, so each store keeps its own feed list for the
            // same zone.
            var storeId = (await this._storeContext.GetCurrentStoreAsync()).Id;
            
            var cacheKey = this._staticCacheManager.PrepareKeyForDefaultCache(Constants.CacheKeys.SocialFeedWidgetCacheKey, widgetZone, storeId);
            // The factory runs only on a cache miss; otherwise the cached models are reused until
            // the entry is removed.
            var socialFeedModels = await this._staticCacheManager.GetAsync(cacheKey, async () => await this.GetSocialFeedModels(widgetZone));
            return View(Constants.Views.SocialFeed, socialFeedModels);
        }

        /// <summary>
        /// Loads the zone's feeds for the current store and builds a model for each, dropping
        /// models without a SocialNetwork. If there are no feeds, the result is an empty list,
        /// which is cached like any other result.
        /// </summary>
        private async Task<List<SocialFeedModel>> GetSocialFeedModels(string widgetZone)
        {
            var socialFeeds = await this._socialFeedService.GetSocialFeedsForCurrentStoreByWidgetZoneAsync(widgetZone, (await this._storeContext.GetCurrentStoreAsync()).Id);
            var socialFeedModels = new List<SocialFeedModel>();
            if (socialFeeds.Count > 0)
            {
                foreach (var item in socialFeeds)
                {
                    var socialFeedModel = await this._socialFeedModelBuilder.PrepareSocialFeedModel(item);
                    if (socialFeedModel.SocialNetwork != null)
                    {
                        socialFeedModels.Add(socialFeedModel);
                    }
                }
            }

            return socialFeedModels;

        }
    }
}
