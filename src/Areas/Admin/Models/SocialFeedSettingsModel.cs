/*
 * Admin settings form for the plugin. It holds on/off switches for the feed and the social page
 * and the widget zone that places the header menu, each paired with an _OverrideForStore flag used
 * when a single store's scope is edited.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    using System.Collections.Generic;

    using Microsoft.AspNetCore.Mvc.Rendering;

    using global::Nop.Web.Framework.Mvc.ModelBinding;

    public class SocialFeedSettingsModel
    {
        public bool IsTrialVersion { get; set; }

        [NopResourceDisplayName("ObneRia.SocialFeed.Admin.Settings.EnableSocialFeed")]
        public bool EnableSocialFeed { get; set; }

        public bool EnableSocialFeed_OverrideForStore { get; set; }

        [NopResourceDisplayName("ObneRia.SocialFeed.Admin.Settings.EnableSocialPage")]
        public bool EnableSocialPage { get; set; }

        public bool EnableSocialPage_OverrideForStore { get; set; }

        /// <summary>
        /// Holds the value selected from AvailableWidgetZonesForHeaderMenu.
        /// </summary>
        [NopResourceDisplayName("ObneRia.SocialFeed.Admin.Settings.HeaderMenuIntegration")]
        public string HeaderMenuIntegration { get; set; }

        public bool HeaderMenuIntegration_OverrideForStore { get; set; }

        public IList<SelectListItem> AvailableWidgetZonesForHeaderMenu { get; set; }

        /// <summary>
        /// Store scope the form edits, which the override flags refer to.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }
    }
}
