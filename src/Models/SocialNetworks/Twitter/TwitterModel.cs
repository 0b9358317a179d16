/*
 * Twitter content for a feed: a list of status models, which the constructor starts empty so
 * consumers can iterate without null checks.
 */
using System.Collections.Generic;
using ObneRia.Nop.Plugins.SocialFeed.DTOs.Models;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter
{
    public class TwitterModel : ISocialFeedModel
    {
        public TwitterModel()
        {
            this.TwitterStatuses = new List<StatusModel>();
        }

        public List<StatusModel> TwitterStatuses { get; set; }
    }
}
