/*
 * Builds the Twitter content model for a feed. It reads the network's Twitter settings and caches
 * the result per access token, network type, current store and post count. On a cache miss it
 * fetches the latest tweets and rewrites each tweet's text as HTML. A fetch error is logged as a
 * warning instead of being thrown, and the model returned with TwitterStatuses unassigned is
 * cached like any other result. ParseTweetText scans the decoded text once for links, mentions and
 * hashtags, HTML-encoding everything between them. GenerateHashTagLinks builds the hashtag anchors
 * it emits.
 */
using ObneRia.Nop.Plugins.SocialFeed.Services;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LinqToTwitter;
using Nop.Core.Caching;
using Nop.Services.Logging;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.ModelMapping;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public class TwitterModelBuilder : ITwitterModelBuilder
    {
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly ITwitterService _twitterService;
        private readonly global::Nop.Core.IStoreContext _storeContext;
        private readonly ILogger _logger;
        private readonly IStaticCacheManager _staticCacheManager;

        public TwitterModelBuilder(ISocialNetworkService socialNetworkService, 
                                   global::Nop.Core.IStoreContext storeContext, 
                                   ITwitterService twitterService, 
                                   ILogger logger, 
                                   IStaticCacheManager staticCacheManager)
        {
            _socialNetworkService = socialNetworkService;
            _storeContext = storeContext;
            _twitterService = twitterService;
            _logger = logger;
            _staticCacheManager = staticCacheManager;
        }

        /// <summary>
        /// Settings are read on every call, before the cache is checked, because the access token
        /// is part of the key. Changing the credentials or the post count therefore leads to a new
        /// fetch rather than a stale entry, and the store id keeps each store's entries apart.
        /// </summary>
        public async Task<TwitterModel> BuildContentModelAsync(Domain.SocialNetwork socialNetwork,int numberOfFeeds)
        {
            var twitterSettings = await _socialNetworkService.GetSocialNetworkSettingsAsync<Twitter>(socialNetwork.Id);
            var cacheKey = this._staticCacheManager
                               .PrepareKey(CacheKeys.SocialFeedsCacheKey, twitterSettings.AccessToken,socialNetwork.Type,
                                           (await _storeContext.GetCurrentStoreAsync()).Id, numberOfFeeds);

            return await this._staticCacheManager.GetAsync(cacheKey,async () =>
            {
                var model = new TwitterModel();

                // A zero or negative post count skips the fetch entirely. The empty model is then
                // cached under that count.
                if (numberOfFeeds > 0)
                {
                    List<Status> lastTweets = null;

                    try
                    {
                        // The service call runs on the thread pool and is blocked on with .Result.
                        // Any failure therefore reaches the catch wrapped in an
                        // AggregateException, and that wrapper's message is what gets logged.
                        lastTweets = Task.Run(()=>this._twitterService.GetTweets(socialNetwork.Id,numberOfFeeds,twitterSettings)).Result;
                    }
                    catch (System.Exception ex)
                    {
                        await _logger.WarningAsync(ex.Message, ex);
                    }

                    // lastTweets stays null when the fetch threw, or when the service returned
                    // null. In either case TwitterStatuses keeps whatever the new TwitterModel
                    // holds.
                    if (lastTweets != null)
                    {
                        model.TwitterStatuses = lastTweets.Select(x =>
                                                                  {
                                                                      // Grouping media entities by Url before ToDictionary
                                                                      // keeps one entry per link, so duplicate Url values
                                                                      // cannot make ToDictionary throw. The first entity's
                                                                      // HTTPS media URL becomes the image that
                                                                      // ParseTweetText puts in place of that link.
                                                                      var statusModel = x.ToModel();

                                                                      // get pictures and media from tweet
                                                                      var imageUrls =
                                                                          x.Entities.MediaEntities
                                                                           .GroupBy(mediaItem => mediaItem.Url)
                                                                           .ToDictionary(
                                                                              group => group.Key,
                                                                              group => group.First().MediaUrlHttps);

                                                                      // parse text from url
                                                                      statusModel.Text = this.ParseTweetText(statusModel.Text,imageUrls);

                                                                      return statusModel;
                                                                  })
                                              .ToList();
                    }
                }

                return model;
            });
        }

        private string ParseTweetText(string rawTweet, Dictionary<string, string> imageUrls)
        {
            var linkMatcher = new Regex(Patterns.HttpMatchingPattern);
            var mentionMatcher = new Regex(@"@\w+");
            var hashTagMatcher = new Regex(Patterns.HashTagMatchingPattern);
            // The three patterns are joined into one alternation with named groups, so a single
            // left-to-right pass finds tokens that never overlap. The link branch is tried first
            // at each position, and its character class accepts @ and #. As a result, a mention or
            // hashtag inside a URL stays part of the link.
            var tokenMatcher = new Regex($"(?<link>{linkMatcher})|(?<mention>{mentionMatcher})|(?<hashtag>{hashTagMatcher})");

            var text = WebUtility.HtmlDecode(rawTweet ?? string.Empty);
            var twitterParsed = new StringBuilder();
            var position = 0;

            foreach (Match match in tokenMatcher.Matches(text))
            {
                // Copies the plain text between the previous token and this one, HTML-encoded.
                // position marks the end of the last token, starting at 0.
                twitterParsed.Append(WebUtility.HtmlEncode(text.Substring(position, match.Index - position)));

                if (match.Groups["link"].Success)
                {
                    // default with URL
                    var encodedUrl = WebUtility.HtmlEncode(match.Value);
                    // A plain link shows the URL itself; the same encoded value serves as both
                    // href and label.
                    var tagH = $"<a href='{encodedUrl}'>{encodedUrl}</a>";

                    // replace by picture
                    if (imageUrls.TryGetValue(match.Value, out var imageUrl))
                    {
                        // A link that equals a media entity's Url is replaced by an image of that
                        // media, so the link text disappears from the output.
                        tagH = $"<img src='{WebUtility.HtmlEncode(imageUrl)}' />";
                    }

                    twitterParsed.Append(tagH);
                }
                else if (match.Groups["mention"].Success)
                {
                    var linkUrl = $"https://twitter.com/{match.Value.Trim('@')}";
                    var mentionTag = $"<a href='{WebUtility.HtmlEncode(linkUrl)}'>{WebUtility.HtmlEncode(match.Value)}</a>";

                    twitterParsed.Append(mentionTag);
                }
                else
                {
                    var hashTag = match.Value;

                    // Any match not caught by the link or mention group must be a hashtag, since
                    // the alternation has only three groups.
                    twitterParsed.Append(this.GenerateHashTagLinks("https://twitter.com/hashtag","?src=hash",hashTag));
                }

                // Moves past the token so the next gap of plain text starts right after it.
                position = match.Index + match.Length;
            }

            // Adds the text after the last token, or the whole encoded text when nothing matched.
            twitterParsed.Append(WebUtility.HtmlEncode(text.Substring(position)));

            return twitterParsed.ToString();
        }

        private string GenerateHashTagLinks(string socialNetworkDomain, string additionalParameters, string hashtag)
        {
            var fullTagUrl = $"{socialNetworkDomain}/{hashtag.Replace("#",string.Empty)}{additionalParameters}";

            return $"<a href='{WebUtility.HtmlEncode(fullTagUrl)}'>{WebUtility.HtmlEncode(hashtag)}</a>";
        }
    }
}
