/*
 * Edit model for one social feed, bound to the admin create and edit forms. It holds the feed's
 * display texts, post count, publish flag, store and social network, and keeps per-language copies
 * of the texts in Locales. Field labels come from locale resource keys through the display-name
 * attributes.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    using System.Collections.Generic;

    using Microsoft.AspNetCore.Mvc.Rendering;

    using global::Nop.Web.Framework.Models;
    using global::Nop.Web.Framework.Mvc.ModelBinding;

    using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;

    public record SocialFeedModel : BaseNopEntityModel, ILocalizedModel<SocialFeedLocalizedModel>
    {
        /// <summary>
        /// Post count a new feed starts with; kept as a string to match the NumberOfPosts property
        /// it seeds.
        /// </summary>
        private const string NumberOfPostsOnCreate = "5";
        
        public SocialFeedModel()
        {
            // Starts empty so the localized editor can enumerate it before any languages are
            // added.
            this.Locales = new List<SocialFeedLocalizedModel>();
            this.NumberOfPosts = NumberOfPostsOnCreate;
        }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Name")]
        public string Name { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Title")]
        public string Title { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.SubtitleLabel")]
        public string SubtitleLabel { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.SubtitleLinkText")]
        public string SubtitleLinkText { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.SubtitleUrl")]
        public string SubtitleUrl { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Class")]
        public string Class { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.NumberOfPosts")]
        public string NumberOfPosts { get; set; }

        public string SocialNetworkToFeedName { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Published")]
        public bool Published { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Store")]
        public int StoreId { get; set; }

        /// <summary>
        /// The constructor does not set the store and network choice lists, so the code that builds
        /// the model must fill them before the form renders its drop-downs.
        /// </summary>
        public IList<SelectListItem> AvailableStores { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.SocialNetwork")]
        public int SocialNetworkId { get; set; }

        public IList<SocialNetworkSelectListModel> AvailableSocialNetworks { get; set; }

        public bool IsTrialVersion { get; set; }

        public IList<SocialFeedLocalizedModel> Locales { get; set; }
    }
}
