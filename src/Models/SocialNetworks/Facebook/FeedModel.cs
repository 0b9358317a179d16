/*
 * One Facebook post ready for display; FacebookModelBuilder stores Message as HTML with links and
 * hashtags already wrapped in anchors, and attaches the publishing page's details as SourceModel.
 */
using System;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook
{
    public class FeedModel
    {
        public string Id { get; set; }

        public SourceModel SourceModel { get; set; }

        public string Message { get; set; }

        public string PictureUrl { get; set; }

        public string FromName { get; set; }

        public string Link { get; set; }

        public DateTime? CreatedDate { get; set; }
    }
}
