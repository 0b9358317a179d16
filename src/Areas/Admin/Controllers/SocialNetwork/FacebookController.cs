/*
 * Completes the OAuth authorization-code exchange for a social network whose id arrives in the
 * callback's state parameter. It posts the client credentials and code to the token endpoint for
 * the network's type, then parses the JSON reply and stores the access token and user id as entity
 * settings keyed by network id. The admin is told of success or failure through notifications. In
 * every case the shared redirection popup view is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using ObneRia.Nop.EntitySettings.Services.EntitySettings;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Framework.Areas.Admin.Controllers;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using Nop.Services.Localization;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Controllers.SocialNetwork
{
    [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
    public class FacebookController : Base7SpikesAdminController
    {
        /// <summary>
        /// Maps each network type to its token endpoint. Only Facebook has an entry, so the lookup
        /// in AuthCodeProvided works only for networks of that type.
        /// </summary>
        private readonly Dictionary<SocialNetworkType, string> AccessTokenPathsForSocialNetworks = new Dictionary<SocialNetworkType, string>
        {
            { SocialNetworkType.Facebook, SocialApiClients.SocialApi.Resolve("https://graph.facebook.com/oauth/access_token") }
        };

        private readonly ISocialNetworkService _socialNetworkService;

        private readonly IEntitySettingService _entitySettingService;
        private readonly ILocalizationService _localizationService;

        public FacebookController(ISocialNetworkService socialNetworkService,
            IEntitySettingService entitySettingService,
            ILocalizationService localizationService)
        {
            _socialNetworkService = socialNetworkService;
            _entitySettingService = entitySettingService;
            _localizationService = localizationService;
        }

        /// <summary>
        /// Callback target of the authorization redirect. The state value is expected to be the
        /// numeric social network id that was sent when authorization began.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> AuthCodeProvided(string code, string state)
        {
            int socialNetworkId;

            // A missing code, a missing state or a non-numeric state (for example "abc") skips the
            // exchange, and the popup is returned with no notification.
            if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(state) && int.TryParse(state, out socialNetworkId))
            {
                var socialNetwork = await this._socialNetworkService.GetSocialNetworkByIdAsync(socialNetworkId);

                // Client id and secret come from the stored Facebook settings for this network id,
                // whatever type the network record itself has.
                BaseSocialNetworkSettings settings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Domain.SocialNetworkSettings.Facebook>(socialNetworkId);

                using (var client = new WebClient())
                {
                    string result = string.Empty;

                    try
                    {
                        // redirect_uri is rebuilt from the same named route using the current
                        // request scheme. The exchange needs it to match the URI used when the
                        // code was requested.
                        var values = new NameValueCollection
                        {
                            { "client_id", settings.ClientId },
                            { "client_secret", settings.ClientSecret },
                            { "grant_type", "authorization_code" },
                            { "redirect_uri", Url.RouteUrl("SocialFeedAuthCode", null, Url.ActionContext.HttpContext.Request.Scheme) },
                            { "code", code }
                        };

                        // The endpoint is chosen by the network's type, not by the settings type
                        // loaded above.
                        var response = client.UploadValues(AccessTokenPathsForSocialNetworks[socialNetwork.Type], values);

                        result = Encoding.UTF8.GetString(response);
                    }
                    catch (WebException ex)
                    {
                        var message = string.Format(await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.ErrorOnAuthorize"), ex.Message);

                        ErrorNotification(message);
                        // Setting null here separates a failed request from an empty reply, so
                        // only one error notification is shown.
                        result = null;
                    }

                    // Only a non-empty reply is parsed. A malformed body would make JObject.Parse
                    // throw, since only WebException is caught above.
                    if (!string.IsNullOrEmpty(result))
                    {
                        await SaveSocialNetworkSettingsNotPresentInTheModelAsync(result, socialNetwork);

                        var message = await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.AuthorizationSuccessfull");
                        SuccessNotification(message);
                    }
                    else if (result != null)
                    {
                        // Reached only when the request succeeded but returned an empty body.
                        var message = string.Format(await _localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.ErrorOnAutorize"),
                            "Empty result");

                        ErrorNotification(message);
                    }
                }
            }

            return PartialView(AdminViews.SocialNetworkSharedRedirectionPopup);
        }

        /// <summary>
        /// Reads the token reply and saves only the fields that are present and non-empty. The user
        /// id is looked for only when access_token exists.
        /// </summary>
        private async Task SaveSocialNetworkSettingsNotPresentInTheModelAsync(string result, Domain.SocialNetwork socialNetwork)
        {
            dynamic resultAsJObject = JObject.Parse(result);

            if (resultAsJObject.access_token != null)
            {
                var accessToken = (string)resultAsJObject.access_token;

                if (!string.IsNullOrEmpty(accessToken))
                {
                    await AddOrUpdateSocialNetworkSettingAsync(accessToken, "accesstoken", socialNetwork.Id, socialNetwork.Type);
                }

                // user is an optional nested object. Its id is saved under the "userid" setting
                // name.
                var user = resultAsJObject.user;

                if (user != null)
                {
                    var userId = (string)user.id;

                    if (!string.IsNullOrEmpty(userId))
                    {
                        await AddOrUpdateSocialNetworkSettingAsync(userId, "userid",
                            socialNetwork.Id, socialNetwork.Type);
                    }
                }
            }
        }

        private async Task AddOrUpdateSocialNetworkSettingAsync(string value, string name, int socialNetworkId, SocialNetworkType type)
        {
            // The setting key is the lower-cased type and name joined by a dot. For example,
            // Facebook with "accesstoken" gives "facebook.accesstoken".
            var key = string.Format("{0}.{1}", type.ToString().ToLowerInvariant(), name.ToLowerInvariant());

            // The setting is stored against the plugin entity type and the network id, so each
            // network keeps its own token and user id.
            await _entitySettingService.SetSettingAsync<string>(key, value, Plugin.EntityType, socialNetworkId, true);
        }
    }
}
