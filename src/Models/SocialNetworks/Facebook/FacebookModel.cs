/*
 * Facebook content for a feed: the list of posts, started empty so a skipped or failed fetch still
 * yields an iterable model.
 */
using System.Collections.Generic;
using ObneRia.Nop.Plugins.SocialFeed.DTOs.Models;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook
{
    public class FacebookModel : ISocialFeedModel
    {
        public FacebookModel()
        {
            this.FacebookFeeds = new List<FeedModel>();
        }

        public List<FeedModel> FacebookFeeds { get; set; }
    }
}
