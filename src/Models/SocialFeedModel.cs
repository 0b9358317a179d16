/*
 * Groups the texts shown for a feed (name, title, subtitle label with link text and URL, and a
 * class string) together with the feed's social network model.
 */
using Nop.Web.Framework.Mvc.ModelBinding;
using Newtonsoft.Json;

namespace ObneRia.Nop.Plugins.SocialFeed.Models
{
    public class SocialFeedModel
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string SubtitleLabel { get; set; }
        public string SubtitleLinkText { get; set; }
        public string SubtitleUrl { get; set; }
        public string Class { get; set; }

        public SocialNetworkModel SocialNetwork { get; set; }
    }
}
