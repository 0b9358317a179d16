/*
 * Per-language copy of a feed's texts, keyed by LanguageId; SubtitleUrl, Class and the post count
 * have no localized counterpart.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    using global::Nop.Web.Framework.Models;

    public class SocialFeedLocalizedModel : ILocalizedLocaleModel
    {
        public int LanguageId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string SubtitleLabel { get; set; }

        public string SubtitleLinkText { get; set; }
    }
}
