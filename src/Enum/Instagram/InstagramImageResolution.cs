/*
 * Instagram image sizes; each Description holds the lowercase text form, such as low_resolution.
 */
using System.ComponentModel;

namespace ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram
{
    public enum InstagramImageResolution
    {
        [Description("thumbnail")]
        Thumbnail = 5,

        [Description("low_resolution")]
        LowResolution = 10,

        [Description("standard_resolution")]
        StandardResolution = 15
    }
}
