/*
 * Author details shown beside a Twitter status: screen name, display name and profile image URLs
 * over HTTP and HTTPS.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter
{
    public class UserModel
    {
        public string ScreenNameResponse { get; set; }

        public string ProfileImageUrl { get; set; }

        public string ProfileImageUrlHttps { get; set; }

        public string Name { get; set; }
    }
}
