/*
 * Assembles the display model for one configured social feed. It looks up the feed's social
 * network and hands content building to the builder that matches that network's type. It then
 * fills the feed's texts with localized values. PrepareSocialFeedModel is the public entry point,
 * and PrepareSocialNetworkModel is its private helper; the feed's NumberOfPosts is passed through
 * to each network builder as the number of items to build. The injected builders and services are
 * only read, so calls share no state.
 */
using ObneRia.Nop.Plugins.SocialFeed.Services;
using System.Threading.Tasks;
using Nop.Services.Localization;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Models;
using IFacebookModelBuilder = ObneRia.Nop.Plugins.SocialFeed.ModelBuilders.IFacebookModelBuilder;
using IInstagramModelBuilder = ObneRia.Nop.Plugins.SocialFeed.ModelBuilders.IInstagramModelBuilder;
using ITwitterModelBuilder = ObneRia.Nop.Plugins.SocialFeed.ModelBuilders.ITwitterModelBuilder;
using ISocialNetworkService = ObneRia.Nop.Plugins.SocialFeed.Services.ISocialNetworkService;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public class SocialFeedModelBuilder : ISocialFeedModelBuilder
    {
        private readonly IFacebookModelBuilder _facebookModelBuilder;
        private readonly IInstagramModelBuilder _instagramModelBuilder;
        private readonly ITwitterModelBuilder _twitterModelBuilder;
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly ILocalizationService _localizationService;

        public SocialFeedModelBuilder(IFacebookModelBuilder facebookModelBuilder, 
                                      IInstagramModelBuilder instagramModelBuilder, 
                                      ITwitterModelBuilder twitterModelBuilder, 
                                      ISocialNetworkService socialNetworkService,
                                      ILocalizationService localizationService)
        {
            _facebookModelBuilder = facebookModelBuilder;
            _instagramModelBuilder = instagramModelBuilder;
            _twitterModelBuilder = twitterModelBuilder;
            _socialNetworkService = socialNetworkService;
            _localizationService = localizationService;
        }
        /// <summary>
        /// When the network lookup returns null, SocialNetwork is not assigned here. The texts
        /// below are still filled, so a feed whose network is gone yields a model with texts and no
        /// network content.
        /// </summary>
        public async Task<SocialFeedModel> PrepareSocialFeedModel(Domain.SocialFeed socialFeed)
        {
            var model = new SocialFeedModel();

            var socialNetwork = await _socialNetworkService.GetSocialNetworkByIdAsync(socialFeed.SocialNetworkId);

            if (socialNetwork != null)
            {
                model.SocialNetwork = await this.PrepareSocialNetworkModel(socialNetwork,socialFeed.NumberOfPosts);
            }

            // Name, Title and the two subtitle texts are resolved through the localization service
            // for the current language. SubtitleUrl and Class are copied as stored, without
            // localization.
            model.Name = await _localizationService.GetLocalizedAsync(socialFeed,x=>x.Name);
            model.Title = await _localizationService.GetLocalizedAsync(socialFeed,x=>x.Title);
            model.SubtitleLinkText = await _localizationService.GetLocalizedAsync(socialFeed,x=>x.SubtitleLinkText);
            model.SubtitleLabel = await _localizationService.GetLocalizedAsync(socialFeed,x=>x.SubtitleLabel);
            model.SubtitleUrl = socialFeed.SubtitleUrl;
            model.Class = socialFeed.Class;

            return model;
        }

        /// <summary>
        /// Copies Id, Type and Name, then fills one of the three content slots according to Type.
        /// For a type outside the switch, no content slot is assigned. numberOfFeeds is the feed's
        /// NumberOfPosts and reaches the network builder unchanged.
        /// </summary>
        private async Task<SocialNetworkModel> PrepareSocialNetworkModel(SocialNetwork socialNetwork, int numberOfFeeds)
        {
            var socialNetworkModel = new SocialNetworkModel();
            socialNetworkModel.Id = socialNetwork.Id;
            socialNetworkModel.Type = socialNetwork.Type;
            socialNetworkModel.Name = socialNetwork.Name;

            // Each case awaits a single builder, so one network type triggers exactly one content
            // fetch.
            switch (socialNetwork.Type)
            {
                case Enum.SocialNetworkType.Twitter:
                    socialNetworkModel.ContentModels.TwitterModel = await this._twitterModelBuilder.BuildContentModelAsync(socialNetwork,numberOfFeeds);
                    break;

                case Enum.SocialNetworkType.Instagram:
                    socialNetworkModel.ContentModels.InstagramModel = await this._instagramModelBuilder.BuildContentModelAsync(socialNetwork,numberOfFeeds);
                    break;

                case Enum.SocialNetworkType.Facebook:
                    socialNetworkModel.ContentModels.FacebookModel = await this._facebookModelBuilder.BuildContentModelAsync(socialNetwork,numberOfFeeds);
                    break;
            }

            return socialNetworkModel;
        }
    }
}
