/*
 * Validates the network form as a whole: a name, a real network choice instead of the placeholder
 * entry, and the credentials of the chosen network only. The Type string decides which nested
 * settings rules run. The Facebook, Twitter and Instagram blocks repeat the checks and messages of
 * the standalone settings validators, each under a condition on Type.
 */
using FluentValidation;
using Nop.Services.Localization;
using Nop.Web.Framework.Validators;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram;
using System.Text.RegularExpressions;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Validators
{
    public class SocialNetworkValidator : AbstractValidator<SocialNetworkModel>
    {
        public SocialNetworkValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.Name)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.Fields.Name.IsRequired"));

            // The placeholder text is looked up once, synchronously, when the validator is built.
            // The Type rule below compares against that fixed text.
            var selectSocialNetworkText = localizationService.GetResourceAsync("ObneRia.SocialFeed.Admin.Settings.SocialNetwork.SelectSocialNetwork").Result ?? string.Empty;

            // The pattern fails any Type that contains the placeholder text anywhere, such as the
            // placeholder itself. Regex.Escape keeps characters such as "(" or "." literal.
            RuleFor(x => x.Type)
                .Matches(new Regex($"^((?!{Regex.Escape(selectSocialNetworkText)}).)*$"))
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.Fields.Type.IsRequired"));

            // Type is compared exactly and case-sensitively, so "facebook" runs none of the
            // credential rules. Each network's rules stay idle for the other types.
            RuleFor(x => x.SettingModels.FacebookModel.ClientId)
                .NotNull()
                .When(x => x.Type == "Facebook")
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.FacebookSettings.Fields.ClientId.IsRequired"));

            RuleFor(x => x.SettingModels.FacebookModel.ClientSecret)
                .NotNull()
                .When(x => x.Type == "Facebook")
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.FacebookSettings.Fields.ClientSecret.IsRequired"));

            RuleFor(x => x.SettingModels.TwitterModel.ClientId)
                .NotNull()
                .When(x => x.Type == "Twitter")
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.TwitterSettings.ClientId.IsRequired"));

            RuleFor(x => x.SettingModels.TwitterModel.ClientSecret)
                .NotNull()
                .When(x => x.Type == "Twitter")
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.TwitterSettings.ClientSecret.IsRequired"));

            RuleFor(x => x.SettingModels.InstagramModel.ClientId)
                .NotNull()
                .When(x => x.Type == "Instagram")
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.InstagramSettings.Fields.ClientId.IsRequired"));

            RuleFor(x => x.SettingModels.InstagramModel.ClientSecret)
                .NotNull()
                .When(x => x.Type == "Instagram")
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.InstagramSettings.Fields.ClientSecret.IsRequired"));

            // Both conditions must hold: for Type "Instagram" with ImageType User, or for any
            // other Type, a null ID passes.
            RuleFor(x => x.SettingModels.InstagramModel.IdToSpecifyTheImageType)
                .NotNull()
                .When(x => x.Type == "Instagram" && x.SettingModels.InstagramModel.ImageType != InstagramImageType.User)
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.SocialNetwork.InstagramSettings.Fields.IdToSpecifyTheImageType.IsRequired"));
        }
    }
}
