/*
 * Serves the admin pages that list, create, edit and delete social feeds, and answers an AJAX
 * lookup of a linked account's profile name and link. Create and Edit copy form fields from
 * SocialFeedModel onto the domain SocialFeed, save it through the feed service, and then store its
 * per-language values. The list grid posts for its rows, which are built in memory and then paged.
 * The two delete actions share one helper. The profile lookup picks a Facebook, Instagram or
 * Twitter helper by the network's type and returns JSON with either the profile data or an error
 * message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Core;
using Nop.Core.Domain.Stores;
using Nop.Services.Localization;
using Nop.Services.Stores;
using Nop.Web.Framework;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.Filters;
using Nop.Web.Framework.Models.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nop.Web.Areas.Admin.Models.Common;
using InstaSharp.Models.Responses;
using InstaSharp.Endpoints;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Framework.Areas.Admin.Controllers;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.DTOs;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Services;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Controllers
{
    [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
    public class SocialFeedAdminController : Base7SpikesAdminController
    {
        #region Fields

        private readonly ILocalizationService _localizationService;
        private readonly ILocalizedEntityService _localizedEntityService;
        private readonly ILanguageService _languageService;
        private readonly ISocialFeedService _socialFeedService;
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly IInstagramService _instagramService;
        private readonly IFacebookService _facebookService;
        private readonly ITwitterService _twitterService;

        #endregion

        #region Constructors

        /// <summary>
        /// The store services go to the base controller; GetAvailableStoresAsync later reads the
        /// store list back through the inherited StoreService.
        /// </summary>
        public SocialFeedAdminController(IStoreService storeService,
            IStoreMappingService storeMappingService,
            ISocialFeedService socialFeedService,
            ILocalizationService localizationService,
            ILocalizedEntityService localizedEntityService,
            ILanguageService languageService,
            ISocialNetworkService socialNetworkService,
            IInstagramService instagramService,
            IFacebookService facebookService,
            ITwitterService twitterService) : base(storeService, storeMappingService)
        {
            this._socialFeedService = socialFeedService;
            this._localizationService = localizationService;
            this._localizedEntityService = localizedEntityService;
            this._languageService = languageService;
            this._socialNetworkService = socialNetworkService;
            this._instagramService = instagramService;
            this._facebookService = facebookService;
            this._twitterService = twitterService;
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Returns only the page shell; the grid then fetches its rows from the POST overload.
        /// </summary>
        [HttpGet]
        public ActionResult List()
        {
            return this.View(AdminViews.SocialFeedList);
        }

        [HttpPost]
        public async Task<ActionResult> List(SocialFeedSearchModel searchModel)
        {
            // Every feed is loaded and mapped, and paging happens afterwards in memory.
            var allSocialFeeds = await this.PrepareListModelAsync();
            // The search model's Page counts from 1 and PagedList counts from 0, hence the
            // subtraction; Page 2 with PageSize 10 gives page index 1, the 11th to 20th feeds.
            var model = new PagedList<SocialFeedModel>(allSocialFeeds, searchModel.Page - 1, searchModel.PageSize);
            // The grid helper gets the list that is already paged, and the lambda hands back that
            // same list.
            var gridModel = new SocialFeedListModel().PrepareToGrid<SocialFeedListModel, SocialFeedModel, SocialFeedModel>(searchModel, model, () =>
            {
                return model;
            });

            return Json(gridModel);
        }

        [HttpGet]
        public async Task<ActionResult> Create()
        {
            // New feeds start published, with the first store and the placeholder network entry
            // preselected, since both list builders are called with no selected id.
            var model = new SocialFeedModel
            {
                AvailableStores = await this.GetAvailableStoresAsync(),
                Published = true,
                AvailableSocialNetworks = await this.GetAvailableSocialNetworksCollectionAsync(),
                IsTrialVersion = false
            };

            // With no callback this only adds one empty locale entry per language for the form.
            await this.AddLocalesAsync(this._languageService, model.Locales);

            return this.View(AdminViews.SocialFeedCreate, model);
        }

        /// <summary>
        /// ParameterBasedOnFormName sets continueEditing to true when the posted form contains a
        /// field named save-continue.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public async Task<ActionResult> Create(SocialFeedModel model, bool continueEditing)
        {
            if (this.ModelState.IsValid)
            {
                var socialFeed = new Domain.SocialFeed
                {
                    Name = model.Name,
                    Title = model.Title,
                    SubtitleLabel = model.SubtitleLabel,
                    SubtitleLinkText = model.SubtitleLinkText,
                    SubtitleUrl = model.SubtitleUrl,
                    Class = model.Class,
                    StoreId = model.StoreId,
                    Published = model.Published,
                    SocialNetworkId = model.SocialNetworkId
                };

                // A failed parse leaves 0 in the count: "12" gives 12, but "", "abc" or
                // "99999999999" (too big for int) all give 0.
                int maximumPostsCountRetrieved;
                int.TryParse(model.NumberOfPosts, out maximumPostsCountRetrieved);
                socialFeed.NumberOfPosts = maximumPostsCountRetrieved;

                // The feed is inserted before its locales are saved, so that it has an Id for the
                // localized values to refer to.
                await this._socialFeedService.InsertAsync(socialFeed);

                await this.UpdateLocalesAsync(socialFeed, model);

                this.SuccessNotification(await this._localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Created"));

                // With save-continue the new feed opens in Edit by its freshly assigned Id;
                // otherwise the admin goes to the list.
                if (continueEditing)
                {
                    this.SaveSelectedTabName();
                    return this.RedirectToAction("Edit", new { id = socialFeed.Id });
                }
                return this.RedirectToAction("List");
            }

            // The select lists are not posted back, so they are rebuilt before the form is shown
            // again; the posted locales stay on the model.
            model.AvailableStores = await this.GetAvailableStoresAsync();
            model.AvailableSocialNetworks = await this.GetAvailableSocialNetworksCollectionAsync();

            return this.View(AdminViews.SocialFeedCreate, model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public async Task<ActionResult> Edit(SocialFeedModel model, bool continueEditing)
        {
            // An unknown id throws before the model state is even checked.
            var socialFeed = await this._socialFeedService.GetSocialFeedByIdAsync(model.Id);
            if (socialFeed == null)
            {
                throw new ArgumentException("No social feed found with the specified id");
            }

            if (this.ModelState.IsValid)
            {
                socialFeed.Name = model.Name;
                // Title and SubtitleLabel become empty strings when null here, while Create stores
                // them as posted. After one edit Title is therefore never null, and the Edit page
                // no longer falls back to the network type name.
                socialFeed.Title = model.Title ?? string.Empty;
                socialFeed.SubtitleLabel = model.SubtitleLabel ?? string.Empty;
                socialFeed.SubtitleLinkText = model.SubtitleLinkText;
                socialFeed.SubtitleUrl = model.SubtitleUrl;
                socialFeed.StoreId = model.StoreId;
                socialFeed.Class = model.Class;
                socialFeed.SocialNetworkId = model.SocialNetworkId;
                // Same parse rule as in Create: text that is not a valid int saves 0.
                int maximumPostsCountRetrieved;
                int.TryParse(model.NumberOfPosts, out maximumPostsCountRetrieved);
                socialFeed.NumberOfPosts = maximumPostsCountRetrieved;
                socialFeed.Published = model.Published;

                await this._socialFeedService.UpdateAsync(socialFeed);

                await this.UpdateLocalesAsync(socialFeed, model);

                this.SuccessNotification(await this._localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Edited"));

                if (continueEditing)
                {
                    this.SaveSelectedTabName();
                    return this.RedirectToAction("Edit", new { id = socialFeed.Id });
                }
                return this.RedirectToAction("List");
            }

            // When validation fails the posted values are shown again with their messages; the
            // select lists are not posted back, so they are rebuilt.
            model.AvailableStores = await this.GetAvailableStoresAsync(model.StoreId);
            model.AvailableSocialNetworks = await this.GetAvailableSocialNetworksCollectionAsync(model.SocialNetworkId);

            return this.View(AdminViews.SocialFeedEdit, model);
        }

        [HttpGet]
        public async Task<ActionResult> Edit(int id)
        {          
            // An unknown id throws instead of returning a not-found page.
            var socialFeed = await this._socialFeedService.GetSocialFeedByIdAsync(id);
            if (socialFeed == null)
            {
                throw new ArgumentException("No social feed found with the specified id");
            }

            var model = new SocialFeedModel()
            {
                Id = socialFeed.Id,
                Name = socialFeed.Name,
                SubtitleLabel = socialFeed.SubtitleLabel,
                SubtitleLinkText = socialFeed.SubtitleLinkText,
                SubtitleUrl = socialFeed.SubtitleUrl,
                Class = socialFeed.Class,
                NumberOfPosts = socialFeed.NumberOfPosts.ToString(),
                AvailableStores = await this.GetAvailableStoresAsync(socialFeed.StoreId),
                StoreId = socialFeed.StoreId,
                Published = socialFeed.Published,
                AvailableSocialNetworks = await this.GetAvailableSocialNetworksCollectionAsync(socialFeed.SocialNetworkId),
                SocialNetworkId = socialFeed.SocialNetworkId
            };

            // A null Title with an existing network shows the network type, for example
            // "Instagram". An empty Title, or a missing network, shows the stored Title.
            var socialNetwork = await this._socialNetworkService.GetSocialNetworkByIdAsync(socialFeed.SocialNetworkId);
            if (socialNetwork != null && socialFeed.Title == null)
            {
                model.Title = socialNetwork.Type.ToString();
            }
            else
            {
                model.Title = socialFeed.Title;
            }

            model.IsTrialVersion = false;

            // The callback runs once for each language. The two false arguments make
            // GetLocalizedAsync return only the value stored for that language, with no fallback
            // to the default.
            await this.AddLocalesAsync(this._languageService, model.Locales, async (locale, languageId) =>
            {
                locale.Name = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.Name, languageId, false, false);
                locale.Title = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.Title, languageId, false, false);
                locale.SubtitleLabel = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.SubtitleLabel, languageId, false, false);
                locale.SubtitleLinkText = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.SubtitleLinkText, languageId, false, false);
            });

            return this.View(AdminViews.SocialFeedEdit, model);
        }

        /// <summary>
        /// ActionName routes a POST to Delete here; the grid's delete goes to DeleteSocialFeed, and
        /// both use the same helper.
        /// </summary>
        [HttpPost, ActionName("Delete")]
        public async Task<ActionResult> DeleteConfirmed(int id)
        {
            await this.DeleteSocialFeedByIdAsync(id);

            this.SuccessNotification(await this._localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Deleted"));
            return this.RedirectToAction("List");
        }

        /// <summary>
        /// Used by the grid's AJAX delete; an unknown id makes the helper throw.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> DeleteSocialFeed(int id)
        {
            await this.DeleteSocialFeedByIdAsync(id);
            return this.EmptyJson;
        }

        [HttpGet]
        public async Task<JsonResult> GetSocialNetworkProfileLink(int socialNetworkId = 0)
        {
            // Whatever happens, this model is what is returned, filled either with profile data or
            // with an error message.
            var profileLinkModel = new SocialFeedProfileLinkTextModel();

            try
            {
                // Without a matching network the model goes back with no name, link or error set.
                var socialNetwork = await this._socialNetworkService.GetSocialNetworkByIdAsync(socialNetworkId);
                if (socialNetwork != null)
                {
                    // Starts as a blank instance, so a network type that the switch does not match
                    // returns the blank instance's default Name and Url.
                    var profileInfo = new SocialNetworkProfileInfo();
                    switch (socialNetwork.Type)
                    {
                        case SocialNetworkType.Facebook:
                            profileInfo = await this.GetFacebookProfileUrl(socialNetwork);
                            break;

                        case SocialNetworkType.Instagram:
                            profileInfo = await this.GetInstagramUserProfileUrl(socialNetwork);
                            break;

                        case SocialNetworkType.Twitter:
                            profileInfo = await this.GetTwitterUserProfileUrl(socialNetwork);
                            break;
                    }

                    profileLinkModel.ProfileLinkText = profileInfo.Name;
                    profileLinkModel.ProfileUrl = profileInfo.Url;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or in the network API calls becomes the Error text
                // instead of an error response.
                profileLinkModel.Error = ex.Message;
            }

            // The model is serialized to a string first and then passed to Json, so the client
            // gets a JSON string holding the JSON text and has to parse it twice.
            var result = JsonConvert.SerializeObject(profileLinkModel);

            return this.Json(result);
        }

        #endregion

        #region Utilities
       
        [NonAction]
        private async Task<SocialNetworkProfileInfo> GetTwitterUserProfileUrl(Domain.SocialNetwork socialNetwork)
        {
            // The Twitter settings are read by the network's Id and handed whole to the Twitter
            // service, which produces both name and link.
            var twitterSocialNetworkSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Twitter>(socialNetwork.Id);
            return await this._twitterService.GetTwitterUserProfileInfo(twitterSocialNetworkSettings);
        }

        private async Task<SocialNetworkProfileInfo> GetFacebookProfileUrl(Domain.SocialNetwork socialNetwork)
        {
            // Like Twitter, the Facebook service builds the whole profile info from the stored
            // settings.
            var facebookSocialNetworkSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Domain.SocialNetworkSettings.Facebook>(socialNetwork.Id);

            return await this._facebookService.GetProfileInfo(facebookSocialNetworkSettings);
        }

        private async Task<SocialNetworkProfileInfo> GetInstagramUserProfileUrl(Domain.SocialNetwork socialNetwork)
        {
            var instagramSocialNetworkSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Instagram>(socialNetwork.Id);
            // Unlike the other two, only the user comes from the service, and the link is built
            // here from its username.
            var user = await  this._instagramService.GetUser(instagramSocialNetworkSettings);

            return new SocialNetworkProfileInfo
            {
                Name = user.Username,
                Url = string.Format("https://www.instagram.com/{0}", user.Username)
            };
        }

        /// <summary>
        /// Builds store options for the store dropdown, marking the store whose Id matches
        /// selectedStoreId.
        /// </summary>
        private async Task<IList<SelectListItem>> GetAvailableStoresAsync(int selectedStoreId = 0)
        {
            var availableStores = new List<SelectListItem>();
            var storesCollection = await this.StoreService.GetAllStoresAsync();

            foreach (var store in storesCollection)
            {
                availableStores.Add(new SelectListItem()
                {
                    Text = store.Name,
                    Value = store.Id.ToString(),
                    Selected = store.Id == selectedStoreId
                });
            }

            // An id of 0 means no store was chosen yet, so the first store is selected: with
            // stores 1 and 2 and id 0, store 1 is marked.
            if (selectedStoreId == 0)
            {
                availableStores[0].Selected = true;
            }

            return availableStores;
        }

        /// <summary>
        /// Builds the network dropdown with a placeholder entry of value "0" first, followed by one
        /// entry per network that carries its type name for the page to use.
        /// </summary>
        private async Task<IList<SocialNetworkSelectListModel>> GetAvailableSocialNetworksCollectionAsync(int selectedSocialNetworkId = 0)
        {
            var availableSocialNetworks = new List<SocialNetworkSelectListModel>();

            var labelNoAvailableSocialNetworks = new SocialNetworkSelectListModel
            {
                Text = await this._localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.SelectSocialNetwork"),
                Value = "0",
                Selected = false,
                TypeName = await this._localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.DefaultSocialNetworkTypeName")
            };

            // The placeholder always stays first, so index 0 below refers to it.
            availableSocialNetworks.Add(labelNoAvailableSocialNetworks);

            var socialNetworksCollection = await this._socialNetworkService.GetAllSocialNetworksAsync();

            foreach (var socialNetwork in socialNetworksCollection)
            {
                availableSocialNetworks.Add(new SocialNetworkSelectListModel()
                {
                    Text = socialNetwork.Name,
                    Value = socialNetwork.Id.ToString(),
                    Selected = socialNetwork.Id == selectedSocialNetworkId,
                    TypeName = socialNetwork.Type.ToString()
                });
            }

            // A count of 1 means only the placeholder is there, so its text is changed to the
            // no-networks message.
            if (availableSocialNetworks.Count == 1)
            {
                var resource = await this._localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.NoAvailableSocialNetworks");

                labelNoAvailableSocialNetworks.Text = resource;
            }

            // With nothing chosen the placeholder is preselected; otherwise the matching network
            // was marked in the loop.
            if (selectedSocialNetworkId == 0)
            {
                availableSocialNetworks[0].Selected = true;
            }

            return availableSocialNetworks;
        }

        /// <summary>
        /// Throws for an unknown id before deleting, for both delete actions.
        /// </summary>
        private async Task DeleteSocialFeedByIdAsync(int id)
        {
            var socialFeed = await this._socialFeedService.GetSocialFeedByIdAsync(id);
            if (socialFeed == null)
            {
                throw new ArgumentException("No social feed found with the specified id");
            }
            await this._socialFeedService.DeleteAsync(socialFeed);
        }

        private async Task<IList<SocialFeedModel>> PrepareListModelAsync()
        {
            // Every feed and every network is loaded once, and names are looked up in memory
            // instead of being queried per feed.
            var socialFeeds = await this._socialFeedService.GetAllSocialFeedsAsync();

            var socialNetworks = await this._socialNetworkService.GetAllSocialNetworksAsync();

            // Maps network Id to display name for the lookup below.
            var socialNetworkNames = socialNetworks.ToDictionary(network => network.Id, network => network.Name);

            var socialFeedModels = new List<SocialFeedModel>();
            foreach (var socialFeed in socialFeeds)
            {
                // A null language id and true flags make each text come from the current working
                // language, falling back to the default value when no translation is stored.
                var model = new SocialFeedModel
                {
                    Id = socialFeed.Id,
                    Name = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.Name, null, true, true),
                    Title = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.Title, null, true, true),
                    SubtitleLabel = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.SubtitleLabel, null, true, true),
                    SubtitleLinkText = await this._localizationService.GetLocalizedAsync(socialFeed, x => x.SubtitleLinkText, null, true, true),
                    Class = socialFeed.Class,
                    NumberOfPosts = socialFeed.NumberOfPosts.ToString(),
                    Published = socialFeed.Published,
                    SocialNetworkId = socialFeed.SocialNetworkId
                };

                // A feed whose network no longer exists keeps its network name unset, and that
                // grid cell shows blank.
                if (socialNetworkNames.ContainsKey(socialFeed.SocialNetworkId))
                {
                    model.SocialNetworkToFeedName = socialNetworkNames[socialFeed.SocialNetworkId];
                }

                socialFeedModels.Add(model);
            }

            return socialFeedModels;
        }

        /// <summary>
        /// Saves Name, Title, SubtitleLabel and SubtitleLinkText for each posted language. Class,
        /// SubtitleUrl and the post count are stored only on the feed itself.
        /// </summary>
        private async Task UpdateLocalesAsync(SocialFeed.Domain.SocialFeed socialFeed, ILocalizedModel<SocialFeedLocalizedModel> model)
        {
            foreach (var localized in model.Locales)
            {
                await this._localizedEntityService.SaveLocalizedValueAsync(socialFeed, x => x.Name, localized.Name, localized.LanguageId);
                await this._localizedEntityService.SaveLocalizedValueAsync(socialFeed, x => x.Title, localized.Title, localized.LanguageId);
                await this._localizedEntityService.SaveLocalizedValueAsync(socialFeed, x => x.SubtitleLabel, localized.SubtitleLabel, localized.LanguageId);
                await this._localizedEntityService.SaveLocalizedValueAsync(socialFeed, x => x.SubtitleLinkText, localized.SubtitleLinkText, localized.LanguageId);
            }
        }
        #endregion
    }
}
