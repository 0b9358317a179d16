// Part of the stand-in social API clients: sends a client's request to the social API server that
// the SOCIAL_API_BASE_ADDRESS setting names ("https://host/path" becomes "{base}/host/path"), or to
// the real address when the setting is unset.
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace SocialApiClients
{
    public static class SocialApi
    {
        public const string BaseAddressVariable = "SOCIAL_API_BASE_ADDRESS";
        private static readonly HttpClient Client = new HttpClient();

        public static string Resolve(string address)
        {
            var baseAddress = Environment.GetEnvironmentVariable(BaseAddressVariable);
            if (string.IsNullOrEmpty(baseAddress))
                return address;
            var uri = new Uri(address);
            return baseAddress.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;
        }

        /// <summary>Sends the request and returns its JSON body; a refused request throws with the server's message.</summary>
        public static JToken Send(HttpRequestMessage request)
        {
            request.RequestUri = new Uri(Resolve(request.RequestUri.ToString()));
            using var response = Client.Send(request);
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"{(int)response.StatusCode}: {body}");
            return JToken.Parse(body);
        }
    }
}
