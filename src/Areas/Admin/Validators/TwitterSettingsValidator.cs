/*
 * Rejects a Twitter settings model whose client ID or client secret is null. It uses the same
 * localized messages as the Twitter checks in SocialNetworkValidator.
 */
using FluentValidation;
using Nop.Services.Localization;
using Nop.Web.Framework.Validators;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Validators
{
    public class TwitterSettingsValidator : AbstractValidator<TwitterModel>
    {
        public TwitterSettingsValidator(ILocalizationService localizationService)
        {
            // Only null fails here; an empty string "" satisfies both rules.
            RuleFor(x => x.ClientId)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.TwitterSettings.ClientId.IsRequired"));

            RuleFor(x => x.ClientSecret)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.TwitterSettings.ClientSecret.IsRequired"));
        }
    }
}
