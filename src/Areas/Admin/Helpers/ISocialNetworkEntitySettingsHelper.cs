/*
 * Contract for reading, writing and deleting the settings attached to a social network record,
 * chosen by record id and SocialNetworkType.
 */
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Helpers
{
    public interface ISocialNetworkEntitySettingsHelper
    {
        /// <summary>
        /// Writes one named setting value for the given network id and type.
        /// </summary>
        Task AddOrUpdateSocialNetworkSettingAsync(string value, string name, int socialNetworkId, SocialNetworkType type);

        Task DeleteSocialNetworkByIdAsync(int id);

        /// <summary>
        /// Fills the admin model with the settings of the given network.
        /// </summary>
        Task SetSocialNetworkSettingsModelAsync(int id, SocialNetwork socialNetwork, SocialNetworkModel model);

        /// <summary>
        /// Returns the settings as the shared BaseSocialNetworkSettings type, chosen by network
        /// type.
        /// </summary>
        Task<BaseSocialNetworkSettings> GetSocialNetworkSettingsAsync(SocialNetworkType type, int socialNetworkId);

        Task DeleteEntitySettingsForSocialNetworkAsync(SocialNetwork socialNetwork);

        Task SaveEntitySettingsForSocialNetworkAsync(SocialNetworkModel model, SocialNetworkType socialNetworkType, int socialNetworkId);
    }
}
