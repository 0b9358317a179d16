/*
 * Constant view names and view paths for the plugin's admin controllers. The social network and
 * social feed views share the short names List, Create, Edit and _CreateOrUpdate.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants
{
    public class AdminViews
    {
        public const string SocialFeedSettingsView = "Settings";

        public const string SocialNetworksList = "List";
        public const string SocialNetworkCreate = "Create";
        public const string SocialNetworkEdit = "Edit";
        /// <summary>
        /// Partial view name for the form that the create and edit views share.
        /// </summary>
        public const string SocialNetworkCreateOrUpdate = "_CreateOrUpdate";
        /// <summary>
        /// Full paths are used for the two shared partials because they sit under the plugin's own
        /// Views/Shared folder.
        /// </summary>
        public const string SocialNetworkSharedRedirectUrl = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/Areas/Admin/Views/Shared/_RedirectUrl.cshtml";
        public const string SocialNetworkSharedRedirectionPopup = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/Areas/Admin/Views/Shared/_RedirectionPopup.cshtml";

        /// <summary>
        /// Relative paths of the per-network settings partials, one for each network.
        /// </summary>
        public const string FacebookSettings = "SocialNetworkSettings/FacebookSettings";
        public const string TwitterSettings = "SocialNetworkSettings/TwitterSettings";
        public const string InstagramSettings = "SocialNetworkSettings/InstagramSettings";
        public const string GooglePlusSettings = "SocialNetworkSettings/GooglePlusSettings";
        public const string PinterestSettings = "SocialNetworkSettings/PinterestSettings";

        public const string SocialFeedList = "List";
        public const string SocialFeedCreate = "Create";
        public const string SocialFeedEdit = "Edit";
        public const string SocialFeedCreateOrUpdate = "_CreateOrUpdate";

        public const string SocialFeedSettings = "SocialFeedSettings";
    }
}
