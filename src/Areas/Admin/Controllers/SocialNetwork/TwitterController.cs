/*
 * Runs the Twitter OAuth sign-in for a social network record through LinqToTwitter's
 * MvcAuthorizer, keeping credentials in the ASP.NET Core session. BeginAsync seeds the session
 * store with the consumer key and secret and redirects to Twitter, naming a callback that carries
 * the record id. CompleteAsync finishes the exchange from the same session and copies the token,
 * token secret and user id into the record's Twitter settings. It then shows the shared
 * redirection popup. BeginAsync must run first in the same session.
 */
using LinqToTwitter;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Nop.Core;
using Nop.Web.Framework.Controllers;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using System;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Controllers.SocialNetwork
{
    [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
    public class TwitterController : BaseController
    {
        private readonly ISocialNetworkService _socialNetworkService;
        private readonly IWebHelper _webHelper;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public TwitterController(
            ISocialNetworkService socialNetworkService,
            IWebHelper webHelper,
            IHttpContextAccessor httpContextAccessor)
        {
            this._socialNetworkService = socialNetworkService;
            this._webHelper = webHelper;
            this._httpContextAccessor = httpContextAccessor;
        }

        [HttpGet]
        public async Task<ActionResult> BeginAsync(string clientId, string clientSecret, int socialNetworkId)
        {
            // Both actions build their credential store over the session, so values saved here are
            // still there at the callback.
            var session = this._httpContextAccessor.HttpContext.Session;

            var auth = new MvcAuthorizer
            {
                CredentialStore = new SessionStateCredentialStore(session)
                {
                    ConsumerKey = clientId,
                    ConsumerSecret = clientSecret
                },
            };

            // socialNetworkId travels as a route value so the callback knows which record to
            // update.
            var callback = Url.RouteUrl(
                "TwitterAuthenticate",
                new { socialNetworkId },
                Url.ActionContext.HttpContext.Request.Scheme);

            ActionResult result = new EmptyResult();

            try
            {
                // On success this yields the redirect to Twitter's authorization page; any
                // exception is returned as plain text content instead.
                result = await auth.BeginAuthorizationAsync(new Uri(callback));
            }
            catch (Exception ex)
            {
                result = Content(ex.Message);
            }

            return result;
        }

        public async Task<ActionResult> CompleteAsync(int socialNetworkId)
        {
            var session = this._httpContextAccessor.HttpContext.Session;

            var auth = new MvcAuthorizer
            {
                CredentialStore = new SessionStateCredentialStore(session),
            };

            // The full current URL, query string included, lets the authorizer read the values
            // Twitter appended to the callback.
            await auth.CompleteAuthorizeAsync(new Uri(_webHelper.GetThisPageUrl(true)));

            var twitterSettings = await this._socialNetworkService.GetSocialNetworkSettingsAsync<Domain.SocialNetworkSettings.Twitter>(socialNetworkId);

            twitterSettings.OAuthToken = auth.CredentialStore.OAuthToken;
            // The token secret is stored in the AccessToken property.
            twitterSettings.AccessToken = auth.CredentialStore.OAuthTokenSecret;
            twitterSettings.UserId = auth.CredentialStore.UserID.ToString();

            await _socialNetworkService.AddOrUpdateEntitySettingsAsync(twitterSettings, socialNetworkId);

            return PartialView(AdminViews.SocialNetworkSharedRedirectionPopup);
        }
    }
}
