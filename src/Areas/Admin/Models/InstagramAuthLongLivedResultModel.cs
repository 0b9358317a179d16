/*
 * Long-lived token response whose property names mirror snake_case response fields; the expiry is
 * stored as text.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    public class InstagramAuthLongLivedResultModel
    {
        public string access_token { get; set; }

        public string token_type { get; set; }

        public string expires_in { get; set; }
    }
}
