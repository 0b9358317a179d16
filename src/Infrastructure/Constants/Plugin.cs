/*
 * Gathers constant names shared across the extension: its entity type, system and folder names,
 * controller namespaces, table names and a few key strings.
 */
using ObneRia.Nop.Framework.Domain.Enums;

namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants
{
    public class Plugin
    {
        /// <summary>
        /// This is a static field rather than a constant; the plugin's installers and the cache
        /// consumer's widget mapping filter use it to pick out this extension's records.
        /// </summary>
        public static EntityType EntityType = EntityType.SocialFeed;

        public const string Name = "Nop Social Feed";
        /// <summary>
        /// SystemName is the identity added to the store's active widget list and handed to the
        /// route provider and base plugin, so it has to stay the same once the plugin is installed.
        /// </summary>
        public const string SystemName = "ObneRia.Nop.Plugins.SocialFeed";
        public const string FolderName = "ObneRia.Nop.Plugins.SocialFeed";
        public const string ResourceName = "ObneRia.Plugins.SocialFeed.Admin.Menu.MenuName";

        public const string ControllersNamespace = "ObneRia.Nop.Plugins.SocialFeed.Controllers";

        public const string AdminControllerNamespace = "ObneRia.Nop.Plugins.SocialFeed.Controllers.Admin";

        public const string SocialNetworkControllersNamespace =
            "ObneRia.Nop.Plugins.SocialFeed.Controllers.Admin.SocialNetworks";

        public const string SocialFeedPublicControllersNamespace =
            "ObneRia.Nop.Plugins.SocialFeed.Controllers.Public";

        public const string SocialFeedTableName = "SS_SNF_SocialFeed";
        public const string SocialNetworkTableName = "SS_SNF_SocialNetwork";
        public const string SocialFeedObjectContext = "norveria_social_feed_object_context";

        public const string MobileHeaderMenuWidgetZonePrefix = "mob_";

        public const string UrlInStore = "http://www.plugin-vendor.example/social-feed-plugin-for-nopcommerce";

        public const string SocialNetworkIdAttributeName = "Customer.SocialNetworkId";
    }
}
