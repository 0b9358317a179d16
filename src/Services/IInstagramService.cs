/*
 * Reads Instagram media for a social network id with its settings, and the InstaSharp User for
 * those settings.
 */
using ObneRia.Nop.Plugins.SocialFeed.Models;
using System.Threading.Tasks;
using InstaSharp.Models;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public interface IInstagramService
    {
        Task<InstagramMediaModel> GetFeed(int socialNetworkId, Instagram instagramSettings);
        Task<User> GetUser(Instagram instagramSettings);
    }
}
