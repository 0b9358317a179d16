/*
 * Builds admin view models for social networks: a row list of all configured networks, a
 * type-choice dropdown for creating a network, and a pick list of existing networks headed by a
 * localized placeholder. Network data comes from the social network service and placeholder texts
 * come from the localization service; nothing is stored.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Services.Localization;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Factories
{
    public  class SocialFeedModelFactory : ISocialFeedModelFactory
    {
        private readonly ILocalizationService _localizationService;
        private readonly ISocialNetworkService _socialNetworkService;

        public SocialFeedModelFactory(
            ILocalizationService localizationService,
            ISocialNetworkService socialNetworkService
            )
        {
            _localizationService = localizationService;
            _socialNetworkService = socialNetworkService;
        }

        /// <summary>
        /// Maps every stored network to one row. Type is the enum member name from Enum.GetName,
        /// which gives null for a value not defined in SocialNetworkType.
        /// </summary>
        public async Task<IList<SocialNetworkModel>> PrepareListModelAsync()
        {
            var socialNetworks = await this._socialNetworkService.GetAllSocialNetworksAsync();

            var models = new List<SocialNetworkModel>();
            foreach (var network in socialNetworks)
            {
                var socialNetworkModel = new SocialNetworkModel()
                {
                    Id = network.Id,
                    Name = network.Name,
                    Type = System.Enum.GetName(network.Type.GetType(), network.Type)
                };

                models.Add(socialNetworkModel);
            }

            return models;
        }

        /// <summary>
        /// Appends to model.AvailableSocialNetworks rather than replacing it: first a selected
        /// placeholder whose text and value are the same localized string, then each network type.
        /// </summary>
        public async Task BuildAvailableSocialNetworksCollectionAsync(SocialNetworkModel model)
        {
            model.AvailableSocialNetworks.Add(new SelectListItem
            {
                Text = await _localizationService.GetResourceAsync("ObneRia.SocialFeed.Admin.Settings.SocialNetwork.SelectSocialNetwork"),
                Value = await _localizationService.GetResourceAsync("ObneRia.SocialFeed.Admin.Settings.SocialNetwork.SelectSocialNetwork"),
                Selected = true
            });

            foreach (var socialNetworkTypeName in System.Enum.GetNames(typeof(SocialNetworkType)))
                model.AvailableSocialNetworks.Add(new SelectListItem { Text = socialNetworkTypeName, Value = socialNetworkTypeName });
        }

        /// <summary>
        /// Puts the placeholder first with value "0", then one item per network whose value is its
        /// id and whose TypeName is its type name. For example, networks 3 and 7 with
        /// selectedSocialNetworkId 7 give the placeholder, 3, and 7 selected. With 0, only the
        /// placeholder is selected; with an id that matches no network, nothing is selected.
        /// </summary>
        public async Task<IList<SocialNetworkSelectListModel>> GetAvailableSocialNetworksCollectionAsync(int selectedSocialNetworkId = 0)
        {
            var availableSocialNetworks = new List<SocialNetworkSelectListModel>();

            var defaultItemModel = new SocialNetworkSelectListModel
            {
                Text = await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.SelectSocialNetwork"),
                Value = "0",
                Selected = false,
                TypeName = await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.DefaultSocialNetworkTypeName")
            };

            availableSocialNetworks.Add(defaultItemModel);

            var allSocialNetworks = await this._socialNetworkService.GetAllSocialNetworksAsync();
            foreach (var socialNetwork in allSocialNetworks)
            {
                var itemModel = new SocialNetworkSelectListModel()
                {
                    Text = socialNetwork.Name,
                    Value = socialNetwork.Id.ToString(),
                    Selected = socialNetwork.Id == selectedSocialNetworkId,
                    TypeName = socialNetwork.Type.ToString()
                };

                availableSocialNetworks.Add(itemModel);
            }

            // When there are no networks, only the placeholder is present, so its text switches to
            // the localized no-networks message.
            if (availableSocialNetworks.Count == 1)
            {
                availableSocialNetworks[0].Text = await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.NoAvailableSocialNetworks");
            }

            // Selects the default item if no social network is selected
            if (selectedSocialNetworkId == 0)
            {
                availableSocialNetworks[0].Selected = true;
            }

            return availableSocialNetworks;
        }
    }
}
