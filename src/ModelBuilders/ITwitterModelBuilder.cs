/*
 * Builds a Twitter content model for a social network, limited to a requested number of feeds.
 */
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public interface ITwitterModelBuilder
    {
        Task<TwitterModel> BuildContentModelAsync(SocialNetwork socialNetwork, int numberOfFeeds);
    }
}
