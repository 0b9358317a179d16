/*
 * Network-neutral post for the feed page: the network it came from, held in SocialNetworkType, plus
 * its source, content, media type, link, optional creation time and an attachment.
 */
using System;
using ObneRia.Nop.Plugins.SocialFeed.Enum;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialFeedPage
{
    public class SocialMediaModel
    {
        public SocialNetworkType SocialNetworkType { get; set; }

        public SocialMediaSourceModel Source { get; set; }

        public string Content { get; set; }

        public string MediaType { get; set; }

        public string Url { get; set; }

        public DateTime? CreatedDate { get; set; }

        public SocialMediaAttachmentModel AttachmentModel { get; set; }
    }
}
