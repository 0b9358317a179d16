/*
 * Instagram image sources; each Description holds the lowercase text form, for example "tagged".
 */
using System.ComponentModel;

namespace ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram
{
    public enum InstagramImageType
    {
        [Description("user")]
        User = 5,
        [Description("tagged")]
        Tagged = 10,
        [Description("location")]
        Location = 15,
        [Description("popular")]
        Popular = 20
    }
}
