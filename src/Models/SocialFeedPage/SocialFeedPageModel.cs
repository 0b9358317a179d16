/*
 * Page model holding a flat list of posts from any network, started empty by the constructor.
 */
using System.Collections.Generic;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialFeedPage
{
    public class SocialFeedPageModel
    {
        public SocialFeedPageModel()
        {
            this.SocialFeeds = new List<SocialMediaModel>();
        }

        public List<SocialMediaModel> SocialFeeds { get; set; }
    }
}
