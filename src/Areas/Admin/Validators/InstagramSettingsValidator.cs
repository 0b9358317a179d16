/*
 * Checks an Instagram settings model. Both credentials are always required. The image-type ID is
 * required for any image type other than User, and the access token must be filled only while
 * TestAccess is true.
 */
using FluentValidation;
using Nop.Services.Localization;
using Nop.Web.Framework.Validators;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram;


namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Validators
{
    public class InstagramSettingsValidator : AbstractValidator<InstagramModel>
    {
        public InstagramSettingsValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.ClientId)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.InstagramSettings.Fields.ClientId.IsRequired"));

            RuleFor(x => x.ClientSecret)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.InstagramSettings.Fields.ClientSecret.IsRequired"));

            // This rule is conditional: with ImageType User a null ID passes, and with any other
            // type a null ID fails.
            RuleFor(x => x.IdToSpecifyTheImageType)
                .NotNull()
                .When(x => x.ImageType != InstagramImageType.User)
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.InstagramSettings.Fields.IdToSpecifyTheImageType.IsRequired"));

            // Unlike the NotNull rules above, NotEmpty rejects null, "" and whitespace-only text.
            // Any TestAccess value other than true skips this rule.
            RuleFor(x => x.AccessToken)
                .NotEmpty()
                .When(x => x.TestAccess == true)
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.InstagramSettings.Fields.IdToSpecifyTheImageType.IsRequired"));
        }
    }
}
