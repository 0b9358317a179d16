/*
 * Holds the values of the Instagram settings form. Beside the credentials, network id and access
 * token, it has a TestAccess flag and three enum choices: which images to show, at what resolution
 * and in what order. A free-text field goes with the image type. Only the enum choices get
 * defaults from the constructor, and the strings start as null.
 */
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings
{
    public record InstagramModel : BaseNopEntityModel
    {
        /// <summary>
        /// The starting choices are User images at Thumbnail resolution with SortBy None; model
        /// binding overwrites any of them that the posted form supplies.
        /// </summary>
        public InstagramModel()
        {
            this.ImageType = InstagramImageType.User;
            this.Resolution = InstagramImageResolution.Thumbnail;
            this.SortBy = InstagramImageSortOption.None;
        }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.InstagramSettings.ClientId")]
        public string ClientId { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.InstagramSettings.ClientSecret")]
        public string ClientSecret { get; set; }

        public int SocialNetworkId { get; set; }

        public string AccessToken { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.InstagramSettings.TestAccess")]
        public bool TestAccess { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.InstagramSettings.ImageType")]
        public InstagramImageType ImageType { get; set; }

        /// <summary>
        /// Plain text kept next to ImageType; the model does not check it against the chosen type
        /// or require it.
        /// </summary>
        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.InstagramSettings.IdToSpecifyTheImageType")]
        public string IdToSpecifyTheImageType { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.InstagramSettings.Resolution")]
        public InstagramImageResolution Resolution { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.InstagramSettings.SortBy")]
        public InstagramImageSortOption SortBy { get; set; }
    }
}
