/*
 * Reads Facebook data with a settings record: posts for feedsCount wrapped in a FeedWrapper, and
 * the profile info.
 */
using ObneRia.Nop.Plugins.SocialFeed.DTOs;
using ObneRia.Nop.Plugins.SocialFeed.DTOs.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public interface IFacebookService
    {
        Task<FeedWrapper> GetPosts(int feedsCount, Domain.SocialNetworkSettings.Facebook facebookSettings);

        Task<SocialNetworkProfileInfo> GetProfileInfo(Domain.SocialNetworkSettings.Facebook facebookSettings);
    }
}
