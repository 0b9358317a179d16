/*
 * Turns a stored social feed entity into a SocialFeedModel asynchronously.
 */
using ObneRia.Nop.Plugins.SocialFeed.Models;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public interface ISocialFeedModelBuilder
    {
        Task<SocialFeedModel> PrepareSocialFeedModel(Domain.SocialFeed socialFeed);
    }
}
