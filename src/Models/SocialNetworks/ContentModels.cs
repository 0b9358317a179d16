/*
 * Groups one content model for each of Twitter, Instagram and Facebook; the constructor creates
 * all three, so a view can read any of them even when only one network's content was filled.
 */
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks
{
    public class ContentModels
    {
        public ContentModels()
        {
            this.TwitterModel = new TwitterModel();
            this.InstagramModel = new InstagramModel();
            this.FacebookModel = new FacebookModel();
        }

        public TwitterModel TwitterModel { get; set; }

        public InstagramModel InstagramModel { get; set; }

        public FacebookModel FacebookModel { get; set; }
    }
}
