/*
 * Author or page behind a feed post: its name, picture URL and link.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialFeedPage
{
    public class SocialMediaSourceModel
    {
        public string Name { get; set; }

        public string PictureUrl { get; set; }

        public string Link { get; set; }
    }
}
