/*
 * Switches for widget feeds and for the social page. HeaderMenuIntegration names the widget zone
 * that gets a menu link.
 */
using Nop.Core.Configuration;

namespace ObneRia.Nop.Plugins.SocialFeed.Domain
{
    public class SocialFeedSettings : ISettings
    {
        public bool EnableSocialFeed { get; set; }

        public bool EnableSocialPage { get; set; }

        public string HeaderMenuIntegration { get; set; }
    }
}
