/*
 * Converts between stored settings records and their admin form models in both directions, with
 * one ToModel and ToEntity pair per type: the general feed settings and the Facebook, Twitter and
 * Instagram network settings. Each method only calls AutoMapperConfigurationnorveRia.MapTo with
 * explicit source and destination types, so which fields get copied is set by that mapping
 * configuration, not here.
 */
using ObneRia.Nop.Framework.AutoMapper;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Extensions
{
    using Facebook = ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings.Facebook;

    public static class MappingExtensions
    {
        public static SocialFeedSettingsModel ToModel(this SocialFeedSettings socialFeedSettings)
        {
            return AutoMapperConfigurationnorveRia.MapTo<SocialFeedSettings, SocialFeedSettingsModel>(socialFeedSettings);
        }

        public static SocialFeedSettings ToEntity(this SocialFeedSettingsModel socialFeedSettingsModel)
        {
            return AutoMapperConfigurationnorveRia.MapTo<SocialFeedSettingsModel, SocialFeedSettings>(socialFeedSettingsModel);
        }



        /// <summary>
        /// The settings helper uses the network-specific pairs to fill the edit form and to turn a
        /// posted form back into a record before it is saved.
        /// </summary>
        public static FacebookModel ToModel(this Facebook facebookSettings)
        {
            return AutoMapperConfigurationnorveRia.MapTo<Facebook, FacebookModel>(facebookSettings);
        }

        public static Facebook ToEntity(this FacebookModel facebookSettingsModel)
        {
            return AutoMapperConfigurationnorveRia.MapTo<FacebookModel, Facebook>(facebookSettingsModel);
        }



        public static TwitterModel ToModel(this Twitter twitterSettings)
        {
            return AutoMapperConfigurationnorveRia.MapTo<Twitter, TwitterModel>(twitterSettings);
        }

        public static Twitter ToEntity(this TwitterModel twitterSettingsModel)
        {
            return AutoMapperConfigurationnorveRia.MapTo<TwitterModel, Twitter>(twitterSettingsModel);
        }



        public static InstagramModel ToModel(this Instagram instagramSettings)
        {
            return AutoMapperConfigurationnorveRia.MapTo<Instagram, InstagramModel>(instagramSettings);
        }

        /// <summary>
        /// The Instagram record returned here may still carry IdToSpecifyTheImageType; the helper
        /// clears it for the Popular and User image types after this call.
        /// </summary>
        public static Instagram ToEntity(this InstagramModel instagramSettingsModel)
        {
            return AutoMapperConfigurationnorveRia.MapTo<InstagramModel, Instagram>(instagramSettingsModel);
        }
    }
}
