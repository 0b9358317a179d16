/*
 * Rejects a Facebook settings model whose client ID or client secret is null. Each rule reports
 * its own localized message.
 */
using FluentValidation;
using Nop.Services.Localization;
using Nop.Web.Framework.Validators;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Validators
{
    public class FacebookSettingsValidator : AbstractValidator<FacebookModel>
    {
        public FacebookSettingsValidator(ILocalizationService localizationService)
        {
            // NotNull rejects only null, so an empty string "" passes this rule and the one below
            // it.
            RuleFor(x => x.ClientId)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.FacebookSettings.Fields.ClientId.IsRequired"));

            RuleFor(x => x.ClientSecret)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.FacebookSettings.Fields.ClientSecret.IsRequired"));
        }
    }
}
