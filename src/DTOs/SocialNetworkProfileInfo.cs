/*
 * Holds a profile's display name and URL as plain strings.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.DTOs
{
    public class SocialNetworkProfileInfo
    {
        public string Name { get; set; }

        public string Url { get; set; }
    }
}
