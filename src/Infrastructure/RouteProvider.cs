/*
 * Adds named MVC routes for the extension's endpoints on top of those the base provider registers.
 * Each route joins a language pattern from the base class with a fixed path and sends the request
 * to one controller action. The targets are the Facebook sign-in callback, Twitter's start and
 * completion steps, Instagram's authorize, callback, deauthorize and delete steps, and the social
 * page. The route names let views and controllers build these URLs without hard-coding them.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Nop.Web.Framework;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Framework.Routing;

namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure
{
    public class RouteProvider : BaseRouteProvider
    {
        public RouteProvider()
            : base(true)
        {
        }

        protected override async Task RegisterRoutesAccessibleByNameAsync(IEndpointRouteBuilder routes)
        {
            await base.RegisterRoutesAccessibleByNameAsync(routes);

            // The returned pattern is put in front of every path below, so each route accepts the
            // same language segment that the base routes use and localized URLs reach the same
            // actions.
            string languageRegexPattern = await base.GetRouteLanguagePatternAsync(routes);

            routes.MapControllerRoute(
                "SocialFeedAuthCode",
                languageRegexPattern + "Facebook/Authenticate/",
                new { controller = "Facebook", action = "AuthCodeProvided", area = "Admin" }
            );

            routes.MapControllerRoute(
                "TwitterAuthorization",
                languageRegexPattern + "Twitter/Begin/",
                new { controller = "Twitter", action = "BeginAsync" }
            );

            routes.MapControllerRoute(
                "TwitterAuthenticate",
                languageRegexPattern + "Twitter/Authenticate/",
                new { controller = "Twitter", action = "CompleteAsync" }
            );

            routes.MapControllerRoute(
                "InstagramAuthorization",
                languageRegexPattern + "Instagram/Authorize",
                new { controller = "Instagram", action = "Authorize" }
            );

            routes.MapControllerRoute(
                "InstagramAuthenticate",
                languageRegexPattern + "Instagram/Authenticate",
                new { controller = "Instagram", action = "OAuth" }
            );

            routes.MapControllerRoute(
                "InstagramDeauthorize",
                languageRegexPattern + "Instagram/Deauthorize",
                new { controller = "Instagram", action = "Deauthorize" }
            );

            routes.MapControllerRoute(
                "InstagramDelete",
                languageRegexPattern + "Instagram/Delete",
                new { controller = "Instagram", action = "Delete" }
            );

            // SocialPage is the one route here that serves the public social page rather than a
            // network authorization step.
            routes.MapControllerRoute(
               "SocialPage",
                languageRegexPattern + "SocialPage",
                new { controller = "SocialFeedPage", action = "SocialFeedPage" }
            );
        }

        protected override string PluginSystemName => Plugin.SystemName;
    }
}
