/*
 * Access settings for each network. BaseSocialNetworkSettings holds the client id, secret, access
 * token and user id that all three network classes share, and each subclass adds its own options.
 * Each subclass implements both ISettings and IEntitySettings.
 */
using Nop.Core.Caching;
using Nop.Core.Configuration;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure;
using ObneRia.Nop.EntitySettings.MarkerInterfaces;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram;

namespace ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings
{
    public class BaseSocialNetworkSettings
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string AccessToken { get; set; }

        public string UserId { get; set; }
    }

    public class Facebook : BaseSocialNetworkSettings, ISettings, IEntitySettings
    {
        /// <summary>
        /// New Facebook settings start with PostSource.Me, so the source has a value before any is
        /// saved.
        /// </summary>
        public Facebook()
        {
            this.PostSource = PostSource.Me;
        }

        public string PageName { get; set; }

        public PostSource PostSource { get; set; }
    }

    public class Instagram : BaseSocialNetworkSettings, ISettings, IEntitySettings
    {
        public bool TestAccess { get; set; }

        public InstagramImageType ImageType { get; set; }

        public string IdToSpecifyTheImageType { get; set; }

        public InstagramImageResolution Resolution { get; set; }

        public InstagramImageSortOption SortBy { get; set; }
    }

    public class Twitter : BaseSocialNetworkSettings, ISettings, IEntitySettings
    {
        /// <summary>
        /// Twitter keeps an OAuth token next to the inherited AccessToken.
        /// </summary>
        public string OAuthToken { get; set; }
    }
}
