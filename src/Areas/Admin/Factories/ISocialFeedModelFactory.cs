/*
 * Builds admin models for social networks: the list of existing networks, and the select lists of
 * available networks.
 */
using Nop.Core;
using Nop.Services.Customers;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Factories
{
    public interface ISocialFeedModelFactory
    {
        Task<IList<SocialNetworkModel>> PrepareListModelAsync();

        /// <summary>
        /// Fills the given model in place rather than returning a value.
        /// </summary>
        Task BuildAvailableSocialNetworksCollectionAsync(SocialNetworkModel model);

        /// <summary>
        /// selectedSocialNetworkId is optional and defaults to 0.
        /// </summary>
        Task<IList<SocialNetworkSelectListModel>> GetAvailableSocialNetworksCollectionAsync(int selectedSocialNetworkId = 0);
    }
}
