/*
 * Renders the combined social page, with posts from every published feed merged across networks
 * and sorted newest first. The action first checks both plugin switches. It then builds a model
 * for each feed and keeps one network model per network id, taken from the feed that asks for the
 * most posts. A builder chosen by network type turns each kept network's content into common post
 * models, and all posts are joined into one list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Nop.Web.Controllers;
using ObneRia.Nop.Plugins.SocialFeed.DTOs;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Helpers;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.ModelBuilders;
using ObneRia.Nop.Plugins.SocialFeed.Models;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialFeedPage;
using ObneRia.Nop.Plugins.SocialFeed.Services;

namespace ObneRia.Nop.Plugins.SocialFeed.Controllers
{
    public class SocialFeedPageController: BasePublicController
    {
        private readonly ISocialFeedModelBuilder _socialFeedModelBuilder;
        private readonly ISocialFeedService _socialFeedService;
        private readonly ISocialMediaModelBuilder _socialMediaModelBuilder;
        private readonly Domain.SocialFeedSettings _socialFeedSettings;

        public SocialFeedPageController(ISocialFeedModelBuilder socialFeedModelBuilder, ISocialFeedService socialFeedService, ISocialMediaModelBuilder socialMediaModelBuilder, Domain.SocialFeedSettings socialFeedSettings)
        {
            this._socialFeedModelBuilder = socialFeedModelBuilder;
            this._socialFeedService = socialFeedService;
            this._socialMediaModelBuilder = socialMediaModelBuilder;
            this._socialFeedSettings = socialFeedSettings;
        }

        public async Task<ActionResult> SocialFeedPage()
        {
            // The page needs both switches; if either is off, visitors are sent to the home page.
            if (!this._socialFeedSettings.EnableSocialPage || !this._socialFeedSettings.EnableSocialFeed)
            {
                return RedirectToAction("Index", "Home");
            }

            var socialFeeds = await this._socialFeedService.GetAllSocialFeedsAsync(published: true);
            var socialFeedModels = new List<SocialFeedModel>();
            // Deduplicating here means a network linked to several feeds adds its posts once, not
            // once per feed.
            var uniqueSocialNetworks = await this.GetUniqueSocialNetworks(socialFeeds, socialFeedModels);
            var model = new SocialFeedPageModel();
            foreach (var socialNetwork in uniqueSocialNetworks.Values)
            {
                List<SocialMediaModel> socialFeedPagesByNetwork = new List<SocialMediaModel>();
                // Each type reads its own content model. A type with no case leaves the list
                // empty, so that network adds no posts.
                switch (socialNetwork.Type)
                                    {
                                        case SocialNetworkType.Facebook:
                                            socialFeedPagesByNetwork = this._socialMediaModelBuilder.BuildSocialMediaFromFacebookModel(socialNetwork.ContentModels.FacebookModel);
                                            break;
                                        case SocialNetworkType.Twitter:
                                            socialFeedPagesByNetwork = this._socialMediaModelBuilder.BuildSocialMediaFromTwitterModel(socialNetwork.ContentModels.TwitterModel);
                                            break;
                                        case SocialNetworkType.Instagram:
                                            socialFeedPagesByNetwork = this._socialMediaModelBuilder.BuildSocialMediaFromInstagramModel(socialNetwork.ContentModels.InstagramModel);
                                            break;
                                    }
                model.SocialFeeds.AddRange(socialFeedPagesByNetwork);
            }

            // Sorting after all networks are merged interleaves their posts by CreatedDate, newest
            // first, instead of grouping them by network.
            model.SocialFeeds = model.SocialFeeds.OrderByDescending(x => x.CreatedDate).ToList();
            string viewPath = await ViewPathHelper.GetViewPath(Views.SocialFeedPage);
            return this.View(viewPath, model);
        }

        /// <summary>
        /// Builds a model for each feed and keeps, per network id, the network model from the feed
        /// with the largest NumberOfPosts. Feeds whose model has no SocialNetwork are skipped.
        /// Example: feeds on network 1 asking for 5, 10 and 3 posts move the maximum to 5, then 10,
        /// then leave it at 10, so the model from the 10-post feed is kept.
        /// </summary>
        private async Task<Dictionary<int, SocialNetworkModel>> GetUniqueSocialNetworks(IList<Domain.SocialFeed> socialFeeds, List<SocialFeedModel> socialFeedModels)
        {
            var uniqueSocialNetworks = new Dictionary<int, SocialNetworkModel>();
            // Running maximum of NumberOfPosts per network id. It is updated before the kept model
            // is compared against it.
            var socialNetworksMaxFeedsToPull = new Dictionary<int, int>();
            foreach (var socialFeed in socialFeeds)
            {
                var socialFeedModel = await this._socialFeedModelBuilder.PrepareSocialFeedModel(socialFeed);
                var socialNetworkModel = socialFeedModel.SocialNetwork;
                // Feeds without a network model are left out of both dictionaries and out of
                // socialFeedModels.
                if (socialFeedModel.SocialNetwork != null)
                {
                    if (socialNetworksMaxFeedsToPull.ContainsKey(socialNetworkModel.Id))
                    {
                        if (socialNetworksMaxFeedsToPull[socialNetworkModel.Id] < socialFeed.NumberOfPosts)
                        {
                            socialNetworksMaxFeedsToPull[socialNetworkModel.Id] = socialFeed.NumberOfPosts;
                        }
                    }
                    else
                    {
                        socialNetworksMaxFeedsToPull.Add(socialNetworkModel.Id, socialFeed.NumberOfPosts);
                    }
                    if (uniqueSocialNetworks.ContainsKey(socialNetworkModel.Id))
                    {
                        // The maximum was just raised to at least this feed's count, so this test
                        // holds only when this feed is the new top. Because of >=, a later feed
                        // that ties the top replaces the earlier one.
                        if (socialFeed.NumberOfPosts >= socialNetworksMaxFeedsToPull[socialNetworkModel.Id])
                        {
                            uniqueSocialNetworks[socialNetworkModel.Id] = socialNetworkModel;
                        }
                    }
                    else
                    {
                        uniqueSocialNetworks.Add(socialNetworkModel.Id, socialNetworkModel);
                    }
                    socialFeedModels.Add(socialFeedModel);
                }
            }

            return uniqueSocialNetworks;
        }
    }
}
