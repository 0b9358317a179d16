/*
 * Runs the Instagram OAuth sign-in for one social network record in the admin area. Authorize
 * stores the record id as a generic attribute on the current customer and sends the browser to
 * Instagram's consent page. Instagram then calls OAuth with a code. OAuth reads and deletes that
 * attribute, trades the code for a short-lived token and exchanges that for a long-lived one. It
 * then saves the token and user id into the record's Instagram settings. Each outcome renders the
 * shared redirection popup, driven by ViewBag.AuthSuccess and ViewBag.ErrorMessage.
 */
using InstaSharp;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Nop.Core;
using Nop.Services.Common;
using Nop.Web.Framework.Controllers;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Controllers.SocialNetwork
{
    public class InstagramController : BaseController
    {
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IWorkContext _workContext;

        public InstagramController(
            ISocialNetworkService socialNetworkService,
            IGenericAttributeService genericAttributeService,
            IWorkContext workContext)
        {
            this._socialNetworkService = socialNetworkService;
            this._genericAttributeService = genericAttributeService;
            this._workContext = workContext;
        }

        [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
        public async Task<ActionResult> Authorize(string clientId, string clientSecret, int socialNetworkId)
        {
            // Absolute URL of the InstagramAuthenticate route, using the current request scheme.
            // OAuth rebuilds the same value because the redirect_uri in the token request has to
            // match the one sent here.
            var instagramRedirectUrl = Url.RouteUrl(
                "InstagramAuthenticate",
                new { },
                Url.ActionContext.HttpContext.Request.Scheme);

            // The id is kept per customer because the Instagram callback brings back only the
            // code, so OAuth reads the id from this attribute.
            await this._genericAttributeService.SaveAttributeAsync(await _workContext.GetCurrentCustomerAsync(), Plugin.SocialNetworkIdAttributeName, socialNetworkId);

            // Asks for the user_profile and user_media scopes with response_type=code.
            var url = string.Format(
                "https://www.instagram.com/oauth/" +
                "authorize?client_id={0}&redirect_uri={1}&scope=user_profile,user_media&response_type=code",
                clientId,
                instagramRedirectUrl);

            return Redirect(SocialApiClients.SocialApi.Resolve(url));
        }

        [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
        public async Task<ActionResult> OAuth(string code)
        {
            // Loads the current customer's Customer generic attributes to find the id saved by
            // Authorize.
            var genericAttributes = await _genericAttributeService.GetAttributesForEntityAsync((await _workContext.GetCurrentCustomerAsync()).Id, "Customer");
            var socialNetworkIdAttribute = genericAttributes.FirstOrDefault(x => x.Key.Equals(Plugin.SocialNetworkIdAttributeName));

            int socialNetworkId;
            // A missing or non-numeric attribute, such as a callback with no earlier Authorize
            // call, goes to the error popup in the else branch.
            if (socialNetworkIdAttribute != null && int.TryParse(socialNetworkIdAttribute.Value, out socialNetworkId))
            {
                // Clear the stored attribute with the social network id.
                await _genericAttributeService.DeleteAttributeAsync(socialNetworkIdAttribute);

                var instagramRedirectUrl = Url.RouteUrl(
                "InstagramAuthenticate",
                new { },
                Url.ActionContext.HttpContext.Request.Scheme);

                var instagramSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Domain.SocialNetworkSettings.Instagram>(socialNetworkId);

                var client = new HttpClient();

                var request = new HttpRequestMessage(HttpMethod.Post, SocialApiClients.SocialApi.Resolve("https://api.instagram.com/oauth/access_token"));
                var collection = new List<KeyValuePair<string, string>>();

                collection.Add(new KeyValuePair<string, string>("client_id", instagramSettings.ClientId));
                collection.Add(new KeyValuePair<string, string>("client_secret", instagramSettings.ClientSecret));
                collection.Add(new KeyValuePair<string, string>("grant_type", "authorization_code"));
                collection.Add(new KeyValuePair<string, string>("redirect_uri", instagramRedirectUrl));
                collection.Add(new KeyValuePair<string, string>("code", code));

                // The token endpoint receives client id, secret, grant type, redirect URI and code
                // as a form-encoded POST body.
                request.Content = new FormUrlEncodedContent(collection);
                var response = await client.SendAsync(request);
                var contentJson = await response.Content.ReadAsStringAsync();
                // Deserialized before the status check, so error_type and error_message are
                // available for the failure message.
                var content = JsonConvert.DeserializeObject<InstagramAuthResultModel>(contentJson);

                if (response.IsSuccessStatusCode)
                {
                    // Exchanges the short-lived token for a long-lived one with the
                    // ig_exchange_token grant; the client secret and token go in the query string.
                    var requestLongLivedToken = new HttpRequestMessage(HttpMethod.Get, SocialApiClients.SocialApi.Resolve("https://graph.instagram.com/access_token?" + "grant_type=ig_exchange_token&client_secret=" + instagramSettings.ClientSecret + "&access_token=" + content.access_token));
                    var responseLongLivedToken = await client.SendAsync(requestLongLivedToken);
                    var contentLongLivedTokenJson = await responseLongLivedToken.Content.ReadAsStringAsync();
                    var contentLongLivedToken = JsonConvert.DeserializeObject<InstagramAuthLongLivedResultModel>(contentLongLivedTokenJson);

                    if (responseLongLivedToken.IsSuccessStatusCode)
                    {
                        // The long-lived token is stored, while the user id is taken from the
                        // first token response.
                        instagramSettings.AccessToken = contentLongLivedToken.access_token;
                        instagramSettings.UserId = content.user_id;

                        await _socialNetworkService
                            .AddOrUpdateEntitySettingsAsync(instagramSettings, socialNetworkId);

                        ViewBag.AuthSuccess = true;
                    }
                    else
                    {
                        ViewBag.AuthSuccess = false;
                        ViewBag.ErrorMessage = "An error occured";
                    }
                }
                else
                {
                    ViewBag.AuthSuccess = false;
                    ViewBag.ErrorMessage = string.Format("An {0} error occured - {1}", content.error_type, content.error_message);
                }

                return PartialView(AdminViews.SocialNetworkSharedRedirectionPopup);
            }
            else
            {
                ViewBag.AuthSuccess = false;
                ViewBag.ErrorMessage = "No social network found during authorization!";

                return PartialView(AdminViews.SocialNetworkSharedRedirectionPopup);
            }
        }

        /// <summary>
        /// Responds with an empty 200 OK and changes nothing.
        /// </summary>
        public ActionResult Deauthorize()
        {
            return Ok();
        }

        public ActionResult Delete()
        {
            return Ok();
        }
    }
}
