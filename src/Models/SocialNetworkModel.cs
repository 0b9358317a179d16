/*
 * View model for one social network entry, with the entity Id inherited from BaseNopEntityModel;
 * the constructor creates ContentModels up front so any network's content can be filled without
 * null checks.
 */
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks;
using Nop.Web.Framework.Models;

namespace ObneRia.Nop.Plugins.SocialFeed.Models
{
    public record SocialNetworkModel : BaseNopEntityModel
    {
        public SocialNetworkModel()
        {
            this.ContentModels = new ContentModels();
        }

        public string Name { get; set; }

        public SocialNetworkType Type { get; set; }

        public ContentModels ContentModels { get; set; }
    }
}
