// Stand-in for the Facebook client library: Graph API GET calls with the access token, made over
// HTTP to the address SocialApi resolves.
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SocialApiClients;

namespace Facebook
{
    public class FacebookClient
    {
        private readonly string _accessToken;

        public FacebookClient(string accessToken) => _accessToken = accessToken;

        /// <summary>Gets the path with the parameters' properties as query values; the result's ToString() is the JSON.</summary>
        public Task<object> GetTaskAsync(string path, object parameters)
        {
            var query = parameters.GetType().GetProperties()
                .Select(p => $"{p.Name}={System.Uri.EscapeDataString(p.GetValue(parameters)?.ToString() ?? string.Empty)}")
                .Append("access_token=" + System.Uri.EscapeDataString(_accessToken ?? string.Empty));
            var address = $"https://graph.facebook.com/{path.TrimStart('/')}?{string.Join("&", query)}";
            return Task.Run<object>(() => SocialApi.Send(new HttpRequestMessage(HttpMethod.Get, address)));
        }
    }
}
