/*
 * Facebook post sources; values step by five.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Enum.Facebook
{
    public enum PostSource
    {
        Me = 5,
        Page = 10
    }
}
