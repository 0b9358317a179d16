/*
 * Stores one feed's display texts, post count, network, store and published flag. When several
 * feeds share a network, the social page keeps the network model of the feed with the largest
 * NumberOfPosts.
 */
using Nop.Core;
using Nop.Core.Domain.Localization;

namespace ObneRia.Nop.Plugins.SocialFeed.Domain
{
    public class SocialFeed : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string SubtitleLabel { get; set; }
        public string SubtitleLinkText { get; set; }
        public string SubtitleUrl { get; set; }
        public string Class { get; set; }
        public int NumberOfPosts { get; set; }
        public int SocialNetworkId { get; set; }
        public int StoreId { get; set; }
        public bool Published { get; set; }
    }
}
