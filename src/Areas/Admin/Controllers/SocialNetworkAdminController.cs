/*
 * Runs the admin grid and forms that list, create, edit and delete social network accounts. Each
 * account is a SocialNetwork entity, and its type-specific settings are stored separately through
 * ISocialNetworkEntitySettingsHelper, keyed by the entity's Id and type. Create inserts the entity
 * first so its Id exists before the settings are saved. Editing snapshots the current settings,
 * deletes them and updates the entity, then saves the posted settings. Last it writes back the
 * access token and user id chosen from the snapshot or the post. Both delete actions hand the work
 * to the same helper call.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Nop.Core;
using Nop.Services.Localization;
using Nop.Web.Framework.Models.Extensions;
using Nop.Web.Framework.Mvc.Filters;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Framework.Areas.Admin.Controllers;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Factories;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Helpers;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Services;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Controllers
{
    [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
    public class SocialNetworkAdminController : Base7SpikesAdminController
    {
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly ILocalizationService _localizationService;
        private readonly ISocialFeedModelFactory _socialFeedModelFactory;

        private readonly ISocialNetworkEntitySettingsHelper _socialNetworkEntitySettingsHelper;

        public SocialNetworkAdminController(ISocialNetworkService socialNetworkService,
            ILocalizationService localizationService,
            ISocialFeedModelFactory socialFeedModelFactory,
            ISocialNetworkEntitySettingsHelper socialNetworkEntitySettingsHelper)
        {
            _socialNetworkService = socialNetworkService;
            _localizationService = localizationService;
            _socialFeedModelFactory = socialFeedModelFactory;
            _socialNetworkEntitySettingsHelper = socialNetworkEntitySettingsHelper;
        }

        [HttpGet]
        public ActionResult List()
        {
            return View(AdminViews.SocialNetworksList);
        }

        [HttpPost]
        public async Task<ActionResult> List(SocialNetworkSearchModel searchModel)
        {
            var socialNetworksModels = await _socialFeedModelFactory.PrepareListModelAsync();

            // The factory returns every account and paging is done in memory. The grid's page is
            // 1-based while PagedList takes a 0-based index, so Page 2 with PageSize 10 gives
            // index 1, items 11–20. The lambda builds the same page again.
            var gridModel = new SocialNetworkListModel().PrepareToGrid(searchModel, new PagedList<SocialNetworkModel>(socialNetworksModels, searchModel.Page - 1, searchModel.PageSize),
                () => new PagedList<SocialNetworkModel>(socialNetworksModels, searchModel.Page - 1, searchModel.PageSize));

            return Json(gridModel);
        }

        [HttpGet]
        public async Task<ActionResult> Create()
        {
            var model = new SocialNetworkModel();
            await _socialFeedModelFactory.BuildAvailableSocialNetworksCollectionAsync(model);
            model.IsTrialVersion = false;

            return View(AdminViews.SocialNetworkCreate, model);
        }

        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public async Task<ActionResult> Create(SocialNetworkModel model, bool continueEditing)
        {
            if (!ModelState.IsValid)
            {
                await _socialFeedModelFactory.BuildAvailableSocialNetworksCollectionAsync(model);
                return View(AdminViews.SocialNetworkCreate, model);
            }

            // Parsing ignores case, so "instagram" matches Instagram. An unparsable type redirects
            // to List without saving anything or showing a notification.
            if (System.Enum.TryParse(model.Type, true, out SocialNetworkType type))
            {
                var socialNetwork = new Domain.SocialNetwork
                {
                    Name = model.Name,
                    Type = type
                };

                // The insert comes first because the settings are keyed by socialNetwork.Id, which
                // the insert assigns.
                await _socialNetworkService.InsertAsync(socialNetwork);
                await _socialNetworkEntitySettingsHelper.SaveEntitySettingsForSocialNetworkAsync(model, type, socialNetwork.Id);
                SuccessNotification(
                    await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.Created"));

                // continueEditing is true when the form was sent with the "save-continue" button,
                // which reopens the new record's Edit page.
                return continueEditing ? RedirectToAction("Edit", new { id = socialNetwork.Id }) : RedirectToAction("List");
            }

            return RedirectToAction("List");
        }

        [HttpGet]
        public async Task<ActionResult> Edit(int id)
        {
            var socialNetwork = await _socialNetworkService.GetSocialNetworkByIdAsync(id);
            var socialNetworkModel = new SocialNetworkModel
            {
                Id = socialNetwork.Id,
                Name = socialNetwork.Name,
                Type = socialNetwork.Type.ToString()
            };

            // Loads the stored type-specific settings into the model before the view renders the
            // fields for this type.
            await _socialNetworkEntitySettingsHelper.SetSocialNetworkSettingsModelAsync(id, socialNetwork, socialNetworkModel);
            await _socialFeedModelFactory.BuildAvailableSocialNetworksCollectionAsync(socialNetworkModel);
            socialNetworkModel.IsTrialVersion = false;

            return View(AdminViews.SocialNetworkEdit, socialNetworkModel);
        }

        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        public async Task<ActionResult> Edit(SocialNetworkModel model, bool continueEditing)
        {
            var socialNetwork = await _socialNetworkService.GetSocialNetworkByIdAsync(model.Id);

            if (socialNetwork == null)
            {
                throw new ArgumentException("No social network found with the specified id");
            }

            // Unlike Create, this parse is case-sensitive and throws when the posted name is not a
            // SocialNetworkType member.
            var type = (SocialNetworkType)System.Enum.Parse(typeof(SocialNetworkType), model.Type);

            // An empty settings object is the snapshot when the type changes, so the old type's
            // token and user id are not carried over.
            var socialNetworkSettings = new Domain.SocialNetworkSettings.BaseSocialNetworkSettings();

            if (socialNetwork.Type == type)
            {
                // The snapshot must be taken before the delete below, or the stored token and user
                // id would be gone.
                socialNetworkSettings =
                    await _socialNetworkEntitySettingsHelper.GetSocialNetworkSettingsAsync(socialNetwork.Type, socialNetwork.Id);
            }

            await _socialNetworkEntitySettingsHelper.DeleteEntitySettingsForSocialNetworkAsync(socialNetwork);

            socialNetwork.Name = model.Name;
            socialNetwork.Type = type;

            await _socialNetworkService.UpdateAsync(socialNetwork);

            await _socialNetworkEntitySettingsHelper.SaveEntitySettingsForSocialNetworkAsync(model, socialNetwork.Type, socialNetwork.Id);

            // The posted Instagram token is used only when the type is Instagram, TestAccess is
            // checked and the token differs from the stored one; otherwise the snapshot's token is
            // kept. For example, stored "abc" and posted "xyz" give "xyz" with TestAccess checked
            // and "abc" without it.
            var accessToken = type == SocialNetworkType.Instagram && model.SettingModels.InstagramModel.TestAccess &&
                              !socialNetworkSettings.AccessToken.Equals(model.SettingModels.InstagramModel.AccessToken)
                ? model.SettingModels.InstagramModel.AccessToken
                : socialNetworkSettings.AccessToken;

            // These two writes run after the posted settings are saved, so they come last for the
            // "accesstoken" and "userid" keys.
            await _socialNetworkEntitySettingsHelper
                .AddOrUpdateSocialNetworkSettingAsync(accessToken, "accesstoken", socialNetwork.Id, socialNetwork.Type);

            // The user id always comes from the snapshot: the stored one when the type is
            // unchanged, else the empty object's value.
            await _socialNetworkEntitySettingsHelper
                .AddOrUpdateSocialNetworkSettingAsync(socialNetworkSettings.UserId, "userid", socialNetwork.Id, socialNetwork.Type);

            SuccessNotification(
                await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.Edited"));

            return continueEditing ? RedirectToAction("Edit", new { id = socialNetwork.Id }) : RedirectToAction("List");
        }

        [HttpPost]
        [ActionName("Delete")]
        public async Task<ActionResult> DeleteConfirmed(int id)
        {
            await _socialNetworkEntitySettingsHelper.DeleteSocialNetworkByIdAsync(id);

            SuccessNotification(
                await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.Deleted"));

            return RedirectToAction("List");
        }

        [HttpPost]
        public async Task<ActionResult> DeleteSocialNetwork(int id)
        {
            await _socialNetworkEntitySettingsHelper.DeleteSocialNetworkByIdAsync(id);

            return EmptyJson;
        }
    }
}
