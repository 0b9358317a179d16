/*
 * Validates a feed's name and its post count, which is a string that must spell a whole number
 * from 1 to 100.
 */
using FluentValidation;
using Nop.Services.Localization;
using Nop.Web.Framework.Validators;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using System.Text.RegularExpressions;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Validators
{
    public class SocialFeedValidator : AbstractValidator<SocialFeedModel>
    {
        public SocialFeedValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.Name)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Fields.Name.IsRequired"));

            // Accepts 1–9, 10–99 or exactly 100, with no leading zero or sign. For example, "7"
            // and "100" pass, while "07", "0" and "101" fail.
            RuleFor(x => x.NumberOfPosts)
                .Matches(new Regex("^([1-9]|[1-9][0-9]|100)$"))
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Fields.NumberOfPosts.ExceedsMaxValue"));

            // A null count skips the Matches rule above, so this rule is the one that reports a
            // missing count.
            RuleFor(x => x.NumberOfPosts)
                .NotNull()
                .WithMessageAwait(localizationService.GetResourceAsync("ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Fields.NumberOfPosts.IsRequired"));
        }
    }
}
