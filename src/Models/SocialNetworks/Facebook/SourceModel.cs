/*
 * Page that published a Facebook post: its name, picture URL and link.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook
{
    public class SourceModel
    {
        public string Name { get; set; }

        public string PictureUrl { get; set; }

        public string Link { get; set; }
    }
}
