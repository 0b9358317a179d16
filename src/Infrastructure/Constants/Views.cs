/*
 * Lists the view paths and names used to render the public social feed. Each full path carries a
 * {0} slot between the plugin folder and Views, which is filled before the view is looked up.
 * SocialFeed and SocialFeedPanel are bare names resolved by MVC's usual view search.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants
{
    public class Views
    {
        public const string TwitterFeeds = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/_Twitter.cshtml";
        public const string InstagramFeeds = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/_Instagram.cshtml";
        public const string FacebookFeeds = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/_Facebook.cshtml";
        public const string GooglePlusFeeds = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/_GooglePlus.cshtml";
        public const string PinterestFeeds = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/_Pinterest.cshtml";
        /// <summary>
        /// nameof yields the text SocialFeed, matching the view component name the plugin returns
        /// for every zone.
        /// </summary>
        public const string SocialFeed = nameof(SocialFeed);
        public const string SocialFeedPanel = "_SocialFeedPanel";

        public const string SocialFeedPage = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/SocialFeedPage.cshtml";
        public const string SocialPageLinkInMenu = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/_SocialPageLinkInMenu.cshtml";
        public const string SocialNetworkScripts = "~/Plugins/ObneRia.Nop.Plugins.SocialFeed/{0}/Views/SocialFeedPublic/Shared/_Scripts.cshtml";
    }
}
