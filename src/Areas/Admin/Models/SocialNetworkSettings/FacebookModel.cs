/*
 * Holds the values of the Facebook settings form: the app credentials, a network id, an access
 * token, where posts come from and a page name. The constructor sets PostSource to Me, so a new
 * instance or a freshly bound form starts with that choice unless a posted value replaces it.
 */
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Facebook;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings
{
    public record FacebookModel : BaseNopEntityModel
    {
        public FacebookModel()
        {
            this.PostSource = PostSource.Me;
        }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.FacebookSettings.ClientId")]
        public string ClientId { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.FacebookSettings.ClientSecret")]
        public string ClientSecret { get; set; }

        public int SocialNetworkId { get; set; }

        /// <summary>
        /// Unlike the credentials above, this has no resource display name.
        /// </summary>
        public string AccessToken { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.FacebookSettings.PostSource")]
        public PostSource PostSource { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.FacebookSettings.PageName")]
        public string PageName { get; set; }
    }
}
