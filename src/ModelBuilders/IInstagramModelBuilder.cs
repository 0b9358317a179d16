/*
 * Builds the Instagram content model for one social network record, given numberOfFeeds as the
 * requested item count.
 */
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public interface IInstagramModelBuilder
    {
        Task<InstagramModel> BuildContentModelAsync(SocialNetwork socialNetwork, int numberOfFeeds);
    }
}
