/*
 * Reads, writes and deletes per-network settings for the admin area. Each social network record
 * owns one settings record, whose type (Facebook, Twitter or Instagram) matches the network's
 * type. Settings are stored through the entity setting service, scoped by Plugin.EntityType and
 * the network id, and loaded through the social network service. Form models and settings records
 * are converted with the ToModel and ToEntity extensions: the edit page fills its form through
 * SetSocialNetworkSettingsModelAsync and saves it back through
 * SaveEntitySettingsForSocialNetworkAsync.
 */
using ObneRia.Nop.EntitySettings.Services.EntitySettings;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Extensions;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using System;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Helpers
{
    using Facebook = ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings.Facebook;

    public class SocialNetworkEntitySettingsHelper : ISocialNetworkEntitySettingsHelper
    {
        /// <summary>
        /// Stores named setting values per entity type and entity id; every call here passes
        /// Plugin.EntityType together with a network id.
        /// </summary>
        private readonly IEntitySettingService _entitySettingService;
        private readonly ISocialNetworkService _socialNetworkService;

        public SocialNetworkEntitySettingsHelper(
            IEntitySettingService entitySettingService,
            ISocialNetworkService socialNetworkService
            )
        {
            _entitySettingService = entitySettingService;
            _socialNetworkService = socialNetworkService;
        }

        /// <summary>
        /// Builds the setting name from the lower-cased type and name joined by a dot, and stores
        /// value under that name for this network id. For example, type Facebook and name "Token"
        /// give "facebook.token".
        /// </summary>
        public async Task AddOrUpdateSocialNetworkSettingAsync(string value, string name, int socialNetworkId, SocialNetworkType type)
        {
            string settingName = $"{type.ToString().ToLowerInvariant()}.{name.ToLowerInvariant()}";
            await this._entitySettingService.SetSettingAsync(settingName, value, Plugin.EntityType, socialNetworkId);
        }

        /// <summary>
        /// Throws ArgumentException when no network has this id. Otherwise it clears the settings
        /// under all three setting types for the id, whatever the network's own type, and only then
        /// deletes the network record itself.
        /// </summary>
        public async Task DeleteSocialNetworkByIdAsync(int id)
        {
            var socialNetwork = await this._socialNetworkService.GetSocialNetworkByIdAsync(id);
            if (socialNetwork == null)
            {
                throw new ArgumentException("No social network found with the specified id");
            }

            await this._entitySettingService.DeleteSettingsAsync<Facebook>(Plugin.EntityType, socialNetwork.Id);
            await this._entitySettingService.DeleteSettingsAsync<Twitter>(Plugin.EntityType, socialNetwork.Id);
            await this._entitySettingService.DeleteSettingsAsync<Instagram>(Plugin.EntityType, socialNetwork.Id);
            await this._socialNetworkService.DeleteAsync(socialNetwork);
        }

        /// <summary>
        /// Loads settings by the id argument but picks the type from socialNetwork.Type; for a type
        /// outside the three cases the model is left unchanged. SocialNetworkId is assigned after
        /// mapping, so the form posts back the id the settings were read for.
        /// </summary>
        public async Task SetSocialNetworkSettingsModelAsync(int id, SocialNetwork socialNetwork, SocialNetworkModel model)
        {
            switch (socialNetwork.Type)
            {
                case SocialNetworkType.Facebook:
                    var facebookSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Facebook>(id);
                    model.SettingModels.FacebookModel = facebookSettings.ToModel();
                    model.SettingModels.FacebookModel.SocialNetworkId = id;

                    break;
                case SocialNetworkType.Twitter:
                    var twitterSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Twitter>(id);
                    model.SettingModels.TwitterModel = twitterSettings.ToModel();
                    model.SettingModels.TwitterModel.SocialNetworkId = id;

                    break;
                case SocialNetworkType.Instagram:
                    var instagramSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Instagram>(id);
                    model.SettingModels.InstagramModel = instagramSettings.ToModel();
                    model.SettingModels.InstagramModel.SocialNetworkId = id;

                    break;
            }
        }

        /// <summary>
        /// Returns the typed settings as their common base type; a type outside the three cases
        /// gets a new empty BaseSocialNetworkSettings instead of null.
        /// </summary>
        public async Task<BaseSocialNetworkSettings> GetSocialNetworkSettingsAsync(SocialNetworkType type, int socialNetworkId)
        {
            switch (type)
            {
                case SocialNetworkType.Facebook:
                    return await this._socialNetworkService.GetSocialNetworkSettingsAsync<Facebook>(socialNetworkId);
                case SocialNetworkType.Twitter:
                    return await this._socialNetworkService.GetSocialNetworkSettingsAsync<Twitter>(socialNetworkId);
                case SocialNetworkType.Instagram:
                    return await this._socialNetworkService.GetSocialNetworkSettingsAsync<Instagram>(socialNetworkId);
            }

            return new BaseSocialNetworkSettings();
        }

        /// <summary>
        /// Unlike DeleteSocialNetworkByIdAsync, this removes only the settings of the network's own
        /// type and keeps the network record.
        /// </summary>
        public async Task DeleteEntitySettingsForSocialNetworkAsync(SocialNetwork socialNetwork)
        {
            switch (socialNetwork.Type)
            {
                case SocialNetworkType.Facebook:
                    await this._entitySettingService.DeleteSettingsAsync<Facebook>(Plugin.EntityType, socialNetwork.Id);
                    break;
                case SocialNetworkType.Twitter:
                    await this._entitySettingService.DeleteSettingsAsync<Twitter>(Plugin.EntityType, socialNetwork.Id);
                    break;

                case SocialNetworkType.Instagram:
                    await this._entitySettingService.DeleteSettingsAsync<Instagram>(Plugin.EntityType, socialNetwork.Id);
                    break;
            }
        }

        /// <summary>
        /// Converts only the sub-model that matches socialNetworkType and stores it for
        /// socialNetworkId; the other sub-models on the form are ignored.
        /// </summary>
        public async Task SaveEntitySettingsForSocialNetworkAsync(SocialNetworkModel model, SocialNetworkType socialNetworkType, int socialNetworkId)
        {
            switch (socialNetworkType)
            {
                case SocialNetworkType.Facebook:
                    var facebookSettings = model.SettingModels.FacebookModel.ToEntity();
                    await this._socialNetworkService.AddOrUpdateEntitySettingsAsync(facebookSettings, socialNetworkId);
                    break;
                case SocialNetworkType.Twitter:
                    var twitterSettings = model.SettingModels.TwitterModel.ToEntity();
                    await this._socialNetworkService.AddOrUpdateEntitySettingsAsync(twitterSettings, socialNetworkId);
                    break;
                case SocialNetworkType.Instagram:
                    var instagramSettings = model.SettingModels.InstagramModel.ToEntity();

                    // For the Popular and User image types, any id left in the form is cleared to
                    // null before saving, so only the other image types store
                    // IdToSpecifyTheImageType.
                    if (instagramSettings.ImageType == InstagramImageType.Popular
                        || instagramSettings.ImageType == InstagramImageType.User)
                    {
                        instagramSettings.IdToSpecifyTheImageType = null;
                    }

                    await this._socialNetworkService.AddOrUpdateEntitySettingsAsync(instagramSettings, socialNetworkId);
                    break;
            }
        }
    }
}
