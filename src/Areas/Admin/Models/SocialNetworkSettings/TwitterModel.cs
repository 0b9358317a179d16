/*
 * Holds the Twitter settings: the app credentials, which have resource display names, plus a
 * network id and access token. There is no constructor, so every value starts at its type default,
 * with null strings and a zero id.
 */
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings
{
    public record TwitterModel : BaseNopEntityModel
    {
        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.TwitterSettings.ClientId")]
        public string ClientId { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.TwitterSettings.ClientSecret")]
        public string ClientSecret { get; set; }

        public int SocialNetworkId { get; set; }

        public string AccessToken { get; set; }
    }
}
