/*
 * Fetches a Facebook account or page and its recent posts through the Facebook SDK client using
 * the stored access token, and separately reads just its link and name as profile info. The
 * PostSource setting chooses between the token's own account ("/me") and a page named by PageName.
 * GetPosts makes two requests and passes both raw responses to SetSourceAndFeeds, which
 * deserializes them into the wrapper. If PostSource matches neither value, GetPosts makes no
 * request and returns a wrapper with Source and Feed unset.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook;
using Newtonsoft.Json;
using ObneRia.Nop.Plugins.SocialFeed.DTOs;
using ObneRia.Nop.Plugins.SocialFeed.DTOs.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Facebook;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public class FacebookService : IFacebookService
    {
        /// <summary>
        /// Each source needs two calls: one for the account's link, name and picture, and one for
        /// up to feedsCount posts. The feed path differs by source, with /feed for the token's own
        /// account and /posts for a page.
        /// </summary>
        public async Task<FeedWrapper> GetPosts(int feedsCount, Domain.SocialNetworkSettings.Facebook facebookSettings)
        {
            var client = new FacebookClient(facebookSettings.AccessToken);

            var wrapper = new FeedWrapper();

            object source;

            if (facebookSettings.PostSource == PostSource.Me)
            {
                source = await client.GetTaskAsync("/me", new { fields = "link,name,picture" });
                var feed = await client.GetTaskAsync("/me/feed", new { limit = feedsCount, fields = "id,full_picture,link,message,created_time,from" });

                SetSourceAndFeeds(source, feed, wrapper);
            }
            else if (facebookSettings.PostSource == PostSource.Page)
            {
                source = await client.GetTaskAsync(facebookSettings.PageName, new { fields = "link,name,picture" });
                // Page posts also ask for the source and icon fields, which the own-account
                // request does not include.
                var sourceFeeds = await client.GetTaskAsync($"{facebookSettings.PageName}/posts", new { limit = feedsCount, fields = "id,message,full_picture,from,created_time,source,link,icon" });

                SetSourceAndFeeds(source, sourceFeeds, wrapper);
            }

            return wrapper;
        }

        public async Task<SocialNetworkProfileInfo> GetProfileInfo(Domain.SocialNetworkSettings.Facebook facebookSettings)
        {
            var profileInfo = new SocialNetworkProfileInfo();

            var client = new FacebookClient(facebookSettings.AccessToken);
            var jsonResponse = string.Empty;

            if (facebookSettings.PostSource == PostSource.Me)
            {
                jsonResponse = (await client.GetTaskAsync("/me", new { fields = "link,name" })).ToString();
            }
            else if (facebookSettings.PostSource == PostSource.Page)
            {
                jsonResponse = (await client.GetTaskAsync(facebookSettings.PageName, new { fields = "link,name" })).ToString();
            }

            // The response is read as flat string pairs. Each ContainsKey check leaves Url or Name
            // unset when the response lacks that field.
            var dictionaryResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonResponse);

            if (dictionaryResult.ContainsKey("link"))
            {
                profileInfo.Url = dictionaryResult["link"];
            }

            if (dictionaryResult.ContainsKey("name"))
            {
                profileInfo.Name = dictionaryResult["name"];
            }

            return profileInfo;
        }

        /// <summary>
        /// Each response is turned into JSON text with ToString and then deserialized into the
        /// Source and Feed models. The wrapper is filled in place, so the caller's instance carries
        /// the result.
        /// </summary>
        private void SetSourceAndFeeds(object source, object sourceFeeds, FeedWrapper wrapper)
        {
            wrapper.Source = JsonConvert.DeserializeObject<Source>(source.ToString());
            wrapper.Feed = JsonConvert.DeserializeObject<Feed>(sourceFeeds.ToString());
        }
    }
}
