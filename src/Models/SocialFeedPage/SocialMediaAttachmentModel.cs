/*
 * Attachment shown with a feed post: its text, display name, image URL and target URL.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialFeedPage
{
    public class SocialMediaAttachmentModel
    {
        public string Content { get; set; }

        public string DisplayName { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }
    }
}
