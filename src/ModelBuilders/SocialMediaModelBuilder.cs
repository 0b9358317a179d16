/*
 * Flattens network-specific content models into one list of SocialMediaModel items that share a
 * common shape. Each public method walks one network's item collection in order and maps every
 * item. Where the network model carries no post address, it builds one from the item's id. It also
 * tags each item with its network type. Private helpers turn each network's author data into a
 * SocialMediaSourceModel. No state is kept between calls, and an empty item collection yields an
 * empty list.
 */
using System.Collections.Generic;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialFeedPage;
using FacebookModel = ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook.FacebookModel;
using FacebookSourceModel = ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook.SourceModel;
using InstagramModel = ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram.InstagramModel;
using TwitterModel = ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter.TwitterModel;
using UserModel = ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter.UserModel;

namespace ObneRia.Nop.Plugins.SocialFeed.ModelBuilders
{
    public class SocialMediaModelBuilder : ISocialMediaModelBuilder
    {
        public List<SocialMediaModel> BuildSocialMediaFromFacebookModel(FacebookModel facebookModel)
        {
            var socialMediaModels = new List<SocialMediaModel>();

            foreach (var feedModel in facebookModel.FacebookFeeds)
            {
                var socialMedia = new SocialMediaModel
                                  {
                                      Content = feedModel.Message,
                                      CreatedDate = feedModel.CreatedDate,
                                      Url = string.Format("https://www.facebook.com/{0}",feedModel.Id),
                                      Source = this.PrepareSocialMediaSourceModelFromFacebookSource(feedModel.SourceModel),
                                      SocialNetworkType = SocialNetworkType.Facebook,
                                      AttachmentModel = new SocialMediaAttachmentModel()
                                                        {
                                                            Url = feedModel.Link,
                                                            ImageUrl = feedModel.PictureUrl
                                                        }
                                  };

                socialMediaModels.Add(socialMedia);
            }

            return socialMediaModels;
        }

        /// <summary>
        /// For Instagram, Content holds the media URL rather than text, and MediaType is carried
        /// over as well. The item link comes from the media itself, and no attachment is set. The
        /// profile data of the whole InstagramModel is mapped into a new source model for each
        /// item, so every item shows the same author.
        /// </summary>
        public List<SocialMediaModel> BuildSocialMediaFromInstagramModel(InstagramModel instagramModel)
        {
            var socialMediaModels = new List<SocialMediaModel>();

            foreach (var imageModel in instagramModel.InstagramMedia)
            {
                var socialMedia = new SocialMediaModel
                                  {
                                      Url = imageModel.Link,
                                      Content = imageModel.MediaUrl,
                                      MediaType = imageModel.MediaType,
                                      Source = this.PrepareSocialMediaSourceModelFromInstagramModel(instagramModel),
                                      SocialNetworkType = SocialNetworkType.Instagram,
                                      CreatedDate = imageModel.CreateDate
                                  };

                socialMediaModels.Add(socialMedia);
            }

            return socialMediaModels;
        }

        public List<SocialMediaModel> BuildSocialMediaFromTwitterModel(TwitterModel twitterModel)
        {
            var socialMediaModels = new List<SocialMediaModel>();

            foreach (var statusModel in twitterModel.TwitterStatuses)
            {
                var socialMedia = new SocialMediaModel
                                  {
                                      Content = statusModel.Text,
                                      CreatedDate = statusModel.CreatedAt,
                                      Url = string.Format("https://twitter.com/statuses/{0}",statusModel.StatusID),
                                      Source = this.PrepareSocialMediaSourceModelFromTwitterSource(statusModel.UserModel),
                                      AttachmentModel = null,
                                      SocialNetworkType = SocialNetworkType.Twitter
                                  };

                socialMediaModels.Add(socialMedia);
            }

            return socialMediaModels;
        }

        private SocialMediaSourceModel PrepareSocialMediaSourceModelFromTwitterSource(UserModel userModel)
        {
            var model = new SocialMediaSourceModel
                        {
                            Name = userModel.Name,
                            PictureUrl = userModel.ProfileImageUrlHttps,
                            Link = string.Format("https://twitter.com/{0}",userModel.ScreenNameResponse)
                        };

            return model;
        }

        /// <summary>
        /// Instagram sources get only a link and a user name, and PictureUrl is left unset. Views
        /// therefore see no author picture for Instagram items.
        /// </summary>
        private SocialMediaSourceModel PrepareSocialMediaSourceModelFromInstagramModel(InstagramModel instagramModel)
        {
            var model = new SocialMediaSourceModel
                        {
                            Link = instagramModel.ProfileUrl,
                            Name = instagramModel.UserName
                        };

            return model;
        }

        /// <summary>
        /// Facebook source fields are copied one to one: name, link and picture.
        /// </summary>
        private SocialMediaSourceModel PrepareSocialMediaSourceModelFromFacebookSource(FacebookSourceModel sourceModel)
        {
            var model = new SocialMediaSourceModel
                        {
                            Name = sourceModel.Name,
                            Link = sourceModel.Link,
                            PictureUrl = sourceModel.PictureUrl
                        };

            return model;
        }
    }
}
