/*
 * Authorization request fields; code has no setter and always returns the same fixed value.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    public class InstagramAuthorizeModel
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string scope { get; set; }

        public string redirect_uri { get; set; }
        public string code { get { return "0"; } }

    }
}
