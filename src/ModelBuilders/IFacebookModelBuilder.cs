/*
 * Builds the Facebook content model for one social network record, given numberOfFeeds as the
 * requested post count.
 */
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public interface IFacebookModelBuilder
    {
        Task<FacebookModel> BuildContentModelAsync(SocialNetwork socialNetwork, int numberOfFeeds);
    }
}
