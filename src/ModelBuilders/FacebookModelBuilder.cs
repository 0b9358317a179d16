/*
 * Builds the Facebook part of a store's feed. It reads the network's Facebook settings, then
 * returns a FacebookModel from the static cache or fetches the posts through IFacebookService and
 * caches the result. Each fetched post is copied into a FeedModel whose message is rewritten as
 * HTML: URLs become anchors, hashtags become links to Facebook's hashtag pages, and all other text
 * is HTML-encoded. Fetch errors are logged as warnings and produce an empty model instead of an
 * exception.
 */
using ObneRia.Nop.Plugins.SocialFeed.ModelMapping;
using ObneRia.Nop.Plugins.SocialFeed.DTOs.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Domain.Customers;
using Nop.Services.Logging;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public class FacebookModelBuilder : IFacebookModelBuilder
    {
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly IFacebookService _facebookService;
        private readonly IStoreContext _storeContext;
        private readonly ILogger _logger;
        private readonly IStaticCacheManager _staticCacheManager;

        public FacebookModelBuilder(
            ISocialNetworkService socialNetworkService,
            IFacebookService facebookService,
            IStoreContext storeContext,
            ILogger logger,
            IStaticCacheManager staticCacheManager)
        {
            this._socialNetworkService = socialNetworkService;
            this._storeContext = storeContext;
            this._facebookService = facebookService;
            this._logger = logger;
            this._staticCacheManager = staticCacheManager;
        }

        /// <summary>
        /// The cache key combines the access token, network type, current store id, requested post
        /// count, page name and post source, so a change to any of these reads or fills a separate
        /// cache entry. The factory runs only when no entry exists for the key. Because errors are
        /// caught inside the factory, the empty model it returns after a failure is cached under
        /// that key as well.
        /// </summary>
        public async Task<FacebookModel> BuildContentModelAsync(SocialNetwork socialNetwork, int numberOfFeeds)
        {
            Domain.SocialNetworkSettings.Facebook facebookSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Domain.SocialNetworkSettings.Facebook>(socialNetwork.Id);

            var cacheKey = this._staticCacheManager.PrepareKey(
                CacheKeys.FacebookCacheKey,
                new object[]
                {
                    facebookSettings.AccessToken,
                    socialNetwork.Type,
                    (await this._storeContext.GetCurrentStoreAsync()).Id,
                    numberOfFeeds,
                    facebookSettings.PageName,
                    facebookSettings.PostSource,
                });

            return await this._staticCacheManager.GetAsync(
                cacheKey,
                async () =>
                {
                    FacebookModel facebookModel = new FacebookModel();

                    List<FeedModel> facebookModelsResult = null;

                    // When the post count is zero or negative, the service is not called and an
                    // empty model is built and cached.
                    if (numberOfFeeds > 0)
                    {
                        try
                        {
                            // The service call runs on a thread-pool task and the result is read
                            // synchronously through Result. An exception from GetPosts, or from
                            // mapping its output, reaches the catch below.
                            facebookModelsResult = this.FillModelFromWrapper(Task.Run(() => this._facebookService.GetPosts(numberOfFeeds, facebookSettings)).Result);
                        }
                        catch (Exception e)
                        {
                            await _logger.WarningAsync(e.Message, e);
                        }
                    }

                    // facebookModelsResult stays null when the fetch was skipped or threw, and the
                    // constructor's empty list is then kept.
                    if (facebookModelsResult != null)
                    {
                        facebookModel.FacebookFeeds = facebookModelsResult;
                    }

                    return facebookModel;
                });
        }

        /// <summary>
        /// Produces one FeedModel for each entry in feedWrapper.Feed.Data, in the same order. Every
        /// post receives a new SourceModel holding the same page link, name and picture URL taken
        /// from feedWrapper.Source, because the wrapper describes the page once for all posts.
        /// </summary>
        private List<FeedModel> FillModelFromWrapper(FeedWrapper feedWrapper)
        {
            List<FeedModel> facebookFeeds = new List<FeedModel>();
            var tempFeeds = feedWrapper.Feed.Data;

            for (int i = 0; i < tempFeeds.Count; i++)
            {
                FeedModel currentModel = new FeedModel
                {
                    Id = tempFeeds[i].Id,
                    PictureUrl = tempFeeds[i].Picture,
                    CreatedDate = tempFeeds[i].CreatedTime,
                    Link = tempFeeds[i].Link,
                    Message = this.ParseFacebookPost(tempFeeds[i].Message),
                    FromName = tempFeeds[i].From.Name
                };

                currentModel.SourceModel = new SourceModel
                {
                    Link = feedWrapper.Source.Link,
                    Name = feedWrapper.Source.Name,
                    PictureUrl = feedWrapper.Source.Picture.Data.Url
                };

                facebookFeeds.Add(currentModel);
            }

            return facebookFeeds;
        }

        private string ParseFacebookPost(string rawText)
        {
            string parsedText = rawText;

            if (!string.IsNullOrEmpty(rawText))
            {
                Regex realLinkRegex = new Regex(Patterns.HttpMatchingPattern);
                Regex hashTagRegex = new Regex(Patterns.HashTagMatchingPattern);

                var builder = new StringBuilder();
                int position = 0;

                foreach (Match m in realLinkRegex.Matches(rawText))
                {
                    builder.Append(this.EncodeTextWithHashTags(hashTagRegex, rawText.Substring(position, m.Index - position)));

                    var linkToWrap = WebUtility.HtmlEncode(m.Value);
                    builder.Append($"<a href='{linkToWrap}'>{linkToWrap}</a>");

                    // position marks the end of the last URL consumed, so the next slice starts
                    // right after it.
                    position = m.Index + m.Length;
                }

                // Whatever follows the last URL, or the whole text when no URL matched, still has
                // to be encoded and scanned for hashtags.
                builder.Append(this.EncodeTextWithHashTags(hashTagRegex, rawText.Substring(position)));

                parsedText = builder.ToString();
            }

            return parsedText;
        }

        /// <summary>
        /// Uses the same slicing pattern for hashtags: the plain text between matches is
        /// HTML-encoded, each #word becomes a link, and the tail after the last match is encoded.
        /// For text without a hashtag, the result is just the HTML-encoded text.
        /// </summary>
        private string EncodeTextWithHashTags(Regex hashTagRegex, string text)
        {
            var builder = new StringBuilder();
            int position = 0;

            foreach (Match m in hashTagRegex.Matches(text))
            {
                builder.Append(WebUtility.HtmlEncode(text.Substring(position, m.Index - position)));
                builder.Append(this.GenerateHashTagLink("https://facebook.com/hashtag", string.Empty, WebUtility.HtmlEncode(m.Value)));
                position = m.Index + m.Length;
            }

            builder.Append(WebUtility.HtmlEncode(text.Substring(position)));

            return builder.ToString();
        }

        /// <summary>
        /// Appends additionalParameters directly after the tag name, so any query string must bring
        /// its own leading character; the Facebook caller passes an empty string.
        /// </summary>
        private string GenerateHashTagLink(string socialNetworkDomain, string additionalParameters, string hashtag)
        {
            return $"<a href='{socialNetworkDomain}/{hashtag.Replace("#", string.Empty)}{additionalParameters}'>{hashtag}</a>";
        }
    }
}
