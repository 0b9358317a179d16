/*
 * Supported network kinds; values step by five, e.g. Twitter is 10.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Enum
{
    public enum SocialNetworkType
    {
        Facebook = 5,
        Twitter = 10,
        Instagram = 15
    }
}
