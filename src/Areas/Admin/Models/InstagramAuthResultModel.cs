/*
 * Sign-in result fields, with error_type and error_message alongside the code, token and user ID;
 * all are strings.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    public class InstagramAuthResultModel
    {
        public string code { get; set; }

        public string access_token { get; set; }

        public string user_id { get; set; }

        public string error_type { get; set; }

        public string error_message { get; set; }
    }
}
