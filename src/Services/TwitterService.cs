/*
 * Reads a Twitter user's recent tweets and screen name through LinqToTwitter, authorizing as a
 * single user. Both methods build the same in-memory credential store from the settings. Both look
 * the user up by the numeric UserId, which ulong.Parse converts and which throws if the value is
 * not numeric.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using LinqToTwitter;
using ObneRia.Nop.Plugins.SocialFeed.DTOs;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public class TwitterService : ITwitterService
    {
        public async Task<List<Status>> GetTweets(int socialNetworkId, int tweetsCount, Twitter twitterSettings)
        {
            var tweets = new List<Status>();

            // A socialNetworkId of 0 or less skips the request and returns an empty list.
            if (socialNetworkId > 0)
            {
                var auth = new SingleUserAuthorizer();
                // The stored AccessToken fills the OAuth token secret, and OAuthToken fills the
                // token.
                auth.CredentialStore = new InMemoryCredentialStore()
                {
                    ConsumerKey = twitterSettings.ClientId,
                    ConsumerSecret = twitterSettings.ClientSecret,
                    OAuthTokenSecret = twitterSettings.AccessToken,
                    OAuthToken = twitterSettings.OAuthToken
                };

                // LinqToTwitter turns these conditions into a user-timeline request for UserId,
                // asking for tweetsCount tweets.
                var twitterTweets = new TwitterContext(auth).Status.Where(tweet => tweet.Type == StatusType.User
                    && tweet.UserID == ulong.Parse(twitterSettings.UserId) && tweet.Count == tweetsCount);

                // The query is actually sent here, synchronously, when ToList enumerates it.
                tweets = twitterTweets.ToList();
            }

            return tweets;
        }

        public async Task<SocialNetworkProfileInfo> GetTwitterUserProfileInfo(Twitter twitterSettings)
        {
            var auth = new SingleUserAuthorizer();
            auth.CredentialStore = new InMemoryCredentialStore()
            {
                ConsumerKey = twitterSettings.ClientId,
                ConsumerSecret = twitterSettings.ClientSecret,
                OAuthTokenSecret = twitterSettings.AccessToken,
                OAuthToken = twitterSettings.OAuthToken
            };

            var twitterContext = new TwitterContext(auth);

            var profileInfo = new SocialNetworkProfileInfo();
            var userResponseResult = await (from user in twitterContext.User
                                            where user.Type == UserType.Show && user.UserID == ulong.Parse(twitterSettings.UserId)
                                            select user).FirstOrDefaultAsync();

            // When no user is found, Url and Name stay null.
            if (userResponseResult != null)
            {
                // The screen name is used both as the display name and as the path after the
                // twitter.com base.
                profileInfo.Url = string.Format("https://twitter.com/{0}", userResponseResult.ScreenNameResponse);
                profileInfo.Name = userResponseResult.ScreenNameResponse;
            }

            return profileInfo;
        }
    }
}
