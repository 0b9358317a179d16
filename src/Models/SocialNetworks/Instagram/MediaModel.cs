/*
 * One Instagram post as displayed: its permalink, the image URL to show, a media type string and
 * the creation time.
 */
using System;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram
{
    public class MediaModel
    {
        public string Link { get; set; }

        public string MediaUrl { get; set; }

        public string MediaType { get; set; }

        public DateTime CreateDate { get; set; }
    }
}
