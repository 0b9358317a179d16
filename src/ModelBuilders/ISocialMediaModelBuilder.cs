/*
 * Converts each network's content model into a list of the common SocialMediaModel type. Facebook,
 * Instagram and Twitter content can then be merged into one list and treated alike.
 */
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialFeedPage;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter;
using System.Collections.Generic;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public interface ISocialMediaModelBuilder
    {
        List<SocialMediaModel> BuildSocialMediaFromFacebookModel(FacebookModel facebookModel);

        List<SocialMediaModel> BuildSocialMediaFromInstagramModel(InstagramModel instagramModel);

        List<SocialMediaModel> BuildSocialMediaFromTwitterModel(TwitterModel twitterModel);
    }
}
