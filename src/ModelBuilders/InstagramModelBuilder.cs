/*
 * Builds the Instagram part of a store's feed. It reads the network's Instagram settings, then
 * returns an InstagramModel from the static cache or fetches media through IInstagramService. The
 * response is trimmed to the requested count, and each item is mapped to a MediaModel; the first
 * item's username supplies the account name and profile link. Fetch or parse errors are logged as
 * warnings and leave an empty model, which is cached like any other result.
 */
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Models;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Domain.Customers;
using Nop.Services.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public class InstagramModelBuilder : IInstagramModelBuilder
    {
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly IStoreContext _storeContext;
        private readonly IInstagramService _instagramService;
        private readonly ILogger _logger;
        private readonly IStaticCacheManager _staticCacheManager;

        public InstagramModelBuilder(
            ISocialNetworkService socialNetworkService,
            IStoreContext storeContext,
            IInstagramService instagramService,
            ILogger logger,
            IStaticCacheManager staticCacheManager)
        {
            this._socialNetworkService = socialNetworkService;
            this._storeContext = storeContext;
            this._instagramService = instagramService;
            this._logger = logger;
            this._staticCacheManager = staticCacheManager;
        }

        public async Task<InstagramModel> BuildContentModelAsync(SocialNetwork socialNetwork, int numberOfFeeds)
        {
            Instagram instagramSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Instagram>(socialNetwork.Id);

            // Besides the token, network type, store id and count, the key holds the image type,
            // its id, the resolution and the sort setting, so each combination gets its own cache
            // entry.
            var cacheKey = this._staticCacheManager.PrepareKey(
                CacheKeys.InstagramCacheKey,
                new object[]
                {
                    instagramSettings.AccessToken,
                    socialNetwork.Type,
                    (await this._storeContext.GetCurrentStoreAsync()).Id,
                    numberOfFeeds,
                    instagramSettings.ImageType,
                    instagramSettings.IdToSpecifyTheImageType,
                    instagramSettings.Resolution,
                    instagramSettings.SortBy
                });

            return await this._staticCacheManager.GetAsync(
                cacheKey,
                async () =>
                {
                    InstagramModel instagramModel = new InstagramModel();

                    List<MediaModel> mediaResult = null;
                    string username = string.Empty;

                    // A count of zero or less skips the service call entirely, and the cached
                    // model then has no media and no user name.
                    if (numberOfFeeds > 0)
                    {
                        try
                        {
                            InstagramMediaModel instagramResponse = await this._instagramService.GetFeed(socialNetwork.Id, instagramSettings);

                            // Take keeps at most numberOfFeeds items from the front of the
                            // response: for example, 12 returned items with a count of 5 leave the
                            // first 5, while 3 items with a count of 5 leave all 3.
                            if (instagramResponse != null && instagramResponse.data != null)
                            {
                                instagramResponse.data = instagramResponse.data.Take(numberOfFeeds).ToList();
                            }

                            mediaResult = this.PrepareInstagramMediaModelFromResult(instagramResponse);
                            // The username is read from the first remaining item only, so an empty
                            // data list leaves it as the empty string.
                            if (instagramResponse != null && instagramResponse.data.Count > 0)
                            {
                                username = instagramResponse.data.First().username;
                            }
                        }
                        catch (Exception e)
                        {
                            await _logger.WarningAsync(e.Message, e);
                        }
                    }

                    if (mediaResult != null)
                    {
                        instagramModel.InstagramMedia = mediaResult;
                        if (!string.IsNullOrEmpty(username))
                        {
                            instagramModel.UserName = username;
                            instagramModel.ProfileUrl = string.Format("https://www.instagram.com/{0}", username);
                        }
                    }

                    return instagramModel;
                });
        }

        /// <summary>
        /// Maps each response item to a MediaModel, keeping the order and count of the trimmed
        /// list. Items whose media type is "VIDEO" show their thumbnail_url, and all other types
        /// use media_url.
        /// </summary>
        private List<MediaModel> PrepareInstagramMediaModelFromResult(InstagramMediaModel mediaResultFromInstagram)
        {
            List<MediaModel> instagramMedia = new List<MediaModel>();

            foreach (var item in mediaResultFromInstagram.data)
            {
                var imageUrlToUse = item.media_type == "VIDEO" ? item.thumbnail_url : item.media_url;

                // DateTime.Parse throws on a timestamp it cannot read; the exception ends this
                // mapping, and the caller's catch logs it and leaves the model without media.
                var model = new MediaModel
                {
                    Link = item.permalink,
                    MediaUrl = imageUrlToUse,
                    MediaType = item.media_type,
                    CreateDate = DateTime.Parse(item.timestamp),
                };

                instagramMedia.Add(model);
            }

            return instagramMedia;
        }
    }
}
