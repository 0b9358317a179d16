// Stand-in for the InstaSharp client library: the Instagram v1 user, location and tag endpoints
// the plug-in calls, made over HTTP to the address SocialApi resolves.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using InstaSharp.Models;
using InstaSharp.Models.Responses;
using Newtonsoft.Json;
using SocialApiClients;

namespace InstaSharp
{
    public class InstagramConfig
    {
        /// <summary>
        /// The stub ignores the client id and secret; InstaSharp keeps them on the config.
        /// </summary>
        public InstagramConfig(string clientId, string clientSecret)
        {
        }
    }

    public class OAuthResponse
    {
        public string AccessToken { get; set; }
        public User User { get; set; }
    }
}

namespace InstaSharp.Models
{
    public class User
    {
        [JsonProperty("id")] public long Id { get; set; }
        [JsonProperty("username")] public string Username { get; set; }
    }

    public class Media
    {
    }
}

namespace InstaSharp.Models.Responses
{
    public class UserResponse
    {
        [JsonProperty("data")] public User Data { get; set; }
    }

    public class MediasResponse
    {
        [JsonProperty("data")] public List<Media> Data { get; set; }
    }
}

namespace InstaSharp.Endpoints
{
    public abstract class InstagramApi
    {
        private readonly OAuthResponse _auth;

        protected InstagramApi(InstagramConfig config, OAuthResponse auth) => _auth = auth;

        protected Task<T> GetAsync<T>(string path, string query = "")
            => Task.Run(() => SocialApi.Send(new HttpRequestMessage(HttpMethod.Get,
                $"https://api.instagram.com/v1/{path}?access_token={Uri.EscapeDataString(_auth.AccessToken ?? string.Empty)}{query}")).ToObject<T>());

        protected static string Count(int? count) => count.HasValue ? "&count=" + count : string.Empty;
    }

    public class Users : InstagramApi
    {
        public Users(InstagramConfig config, OAuthResponse auth) : base(config, auth)
        {
        }

        public Task<UserResponse> GetSelf() => GetAsync<UserResponse>("users/self");

        /// <summary>
        /// Only count is sent; the stub drops the ID and timestamp bounds, which InstaSharp passes
        /// as query values.
        /// </summary>
        public Task<MediasResponse> Recent(long id, string maxId, string minId, int? count, DateTime? minTimestamp, DateTime? maxTimestamp)
            => GetAsync<MediasResponse>($"users/{id}/media/recent", Count(count));
    }

    public class Locations : InstagramApi
    {
        public Locations(InstagramConfig config, OAuthResponse auth) : base(config, auth)
        {
        }

        public Task<MediasResponse> Recent(string locationId) => GetAsync<MediasResponse>($"locations/{Uri.EscapeDataString(locationId ?? string.Empty)}/media/recent");
    }

    public class Tags : InstagramApi
    {
        public Tags(InstagramConfig config, OAuthResponse auth) : base(config, auth)
        {
        }

        /// <summary>
        /// The stub drops minTagId and maxTagId, which InstaSharp sends with the request.
        /// </summary>
        public Task<MediasResponse> Recent(string tagName, string minTagId, string maxTagId, int? count)
            => GetAsync<MediasResponse>($"tags/{Uri.EscapeDataString(tagName ?? string.Empty)}/media/recent", Count(count));
    }
}
