/*
 * Instagram content for a feed: account name, profile link and media items; the media list starts
 * empty, and InstagramModelBuilder sets the name and link only when it knows a username.
 */
using System.Collections.Generic;
using ObneRia.Nop.Plugins.SocialFeed.DTOs.Models;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram
{
    public class InstagramModel : ISocialFeedModel
    {
        public InstagramModel()
        {
            this.InstagramMedia = new List<MediaModel>();
        }

        public string UserName { get; set; }

        public string ProfileUrl { get; set; }

        public List<MediaModel> InstagramMedia { get; set; }
    }
}
