/*
 * Instagram sort options, numbered 5 through 40 in steps of five. Each Description carries a
 * hyphenated text form, for example MostLiked is "most-liked".
 */
using System.ComponentModel;

namespace ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram
{
    public enum InstagramImageSortOption
    {
        [Description("none")]
        None = 5,
        [Description("most-recent")]
        MostRecent = 10,
        [Description("least-recent")]
        LeastRecent = 15,
        [Description("most-liked")]
        MostLiked = 20,
        [Description("least-liked")]
        LeastLiked = 25,
        [Description("most-commented")]
        MostCommented = 30,
        [Description("least-commented")]
        LeastCommented = 35,
        [Description("random")]
        Random = 40
    }
}
