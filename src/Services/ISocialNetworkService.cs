/*
 * Asynchronous contract for social network records: get, list, insert, update and delete them. It
 * also adds, updates and loads a typed settings object for one network, found by the network's id,
 * where T is an IEntitySettings class with a parameterless constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObneRia.Nop.EntitySettings.MarkerInterfaces;
using ObneRia.Nop.Plugins.SocialFeed.Domain;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public interface ISocialNetworkService
    {
        Task AddOrUpdateEntitySettingsAsync<T>(T socialNetworkEntitySettings, int socialNetworkId) where T : IEntitySettings, new();

        Task<T> GetSocialNetworkSettingsAsync<T>(int socialNetworkId) where T : IEntitySettings, new();

        Task<IList<SocialNetwork>> GetAllSocialNetworksAsync();

        Task<SocialNetwork> GetSocialNetworkByIdAsync(int id);

        Task DeleteAsync(SocialNetwork socialNetwork);

        Task InsertAsync(SocialNetwork socialNetwork);

        Task UpdateAsync(SocialNetwork socialNetwork);
    }
}
