/*
 * Reads Instagram media by calling the Graph API media endpoint directly over HTTP and
 * deserializing the JSON into InstagramMediaModel. It reads the token owner's profile through the
 * InstaSharp Users client. GetMediaBasedOnSelectedImageType chooses user, location or tag media
 * through InstaSharp, based on the ImageType setting. Every credential comes from the Instagram
 * settings passed in: access token, user id, client id and client secret.
 */
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using InstaSharp;
using InstaSharp.Endpoints;
using InstaSharp.Models.Responses;
using Newtonsoft.Json;
using System.Threading.Tasks;
using ObneRia.Nop.Plugins.SocialFeed.Models;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public class InstagramService : IInstagramService
    {
        public async Task<InstagramMediaModel> GetFeed(int socialNetworkId, Instagram instagramSettings)
        {
            using var requester = new HttpClient();
            var pattern = "https://graph.instagram.com/{0}/media?fields={1}&access_token={2}";
            // These field names match the property names of InstagramMediaItemModel, which is how
            // deserialization maps each item.
            var fieldsToReceive = "caption, id, media_type, media_url, permalink, thumbnail_url, timestamp, username";
            // With TestAccess on, the query targets the token's own account ("me") instead of the
            // stored UserId.
            var selectedProfile = instagramSettings.TestAccess ? "me" : instagramSettings.UserId;
            // The profile, the field list and the access token all go into the query string. For
            // example, with TestAccess on, the path segment is "me".
            var requestUrl = SocialApiClients.SocialApi.Resolve(string.Format(pattern, selectedProfile, fieldsToReceive, instagramSettings.AccessToken));

            using var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUrl);
            using var response = await requester.SendAsync(requestMessage);

            var jsonResponse = await response.Content.ReadAsStringAsync();
            // The body is deserialized as is. Items land in the model's data list.
            return JsonConvert.DeserializeObject<InstagramMediaModel>(jsonResponse);
        }

        public async Task<InstaSharp.Models.User> GetUser(Instagram instagramSettings)
        {
            var authInfo = new OAuthResponse
            {
                AccessToken = instagramSettings.AccessToken
            };

            // A user is attached only when an id is stored. Because the TryParse result is
            // ignored, a non-numeric id becomes 0.
            if (!string.IsNullOrEmpty(instagramSettings.UserId))
            {
                long userId = 0;
                long.TryParse(instagramSettings.UserId, out userId);

                authInfo.User = new InstaSharp.Models.User
                {
                    Id = userId
                };
            }

            var config = new InstagramConfig(instagramSettings.ClientId, instagramSettings.ClientSecret);

            var users = new Users(config, authInfo);
            // GetSelf asks for the account the token belongs to, and only the Data part of the
            // response is returned.
            var userResponse = await users.GetSelf();

            return userResponse.Data;
        }

        /// <summary>
        /// return media based on the chosen image type
        /// </summary>
        /// <param name="instagramSettings">Instagram settings</param>
        /// <param name="config">config instance</param>
        /// <param name="oAuthResponse">oAuth response instance</param>
        /// <param name="count">number of items to be returned</param>
        /// <returns></returns>
        private async Task<List<InstaSharp.Models.Media>> GetMediaBasedOnSelectedImageType(
            Instagram instagramSettings,
            InstagramConfig config,
            OAuthResponse oAuthResponse,
            int count)
        {
            var media = new List<InstaSharp.Models.Media>();

            var imageType = instagramSettings.ImageType;

            // An ImageType outside these three cases returns the empty list created above.
            switch (imageType)
            {
                case InstagramImageType.User:
                    long userId = 0;
                    long.TryParse(instagramSettings.UserId, out userId);

                    var users = new Users(config, oAuthResponse);
                    media = (await users.Recent(userId, null, null, count, null, null)).Data;
                    break;
                case InstagramImageType.Location:
                    var locations = new Locations(config, oAuthResponse);
                    // The location call is not given a count, so the list is trimmed with Take
                    // afterwards. The user and tag calls pass count into the request itself.
                    media = (await locations.Recent(instagramSettings.IdToSpecifyTheImageType)).Data.Take(count).ToList();
                    break;
                case InstagramImageType.Tagged:
                    var tags = new Tags(config, oAuthResponse);
                    media = (await tags.Recent(instagramSettings.IdToSpecifyTheImageType, null, null, count)).Data;
                    break;
            }

            return media;
        }
    }
}
