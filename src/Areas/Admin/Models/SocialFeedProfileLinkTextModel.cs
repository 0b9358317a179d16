/*
 * Maps the JSON keys profile_link_text, profile_url and error onto these properties, carrying a
 * profile link text and URL alongside an error string.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    using Newtonsoft.Json;

    public class SocialFeedProfileLinkTextModel
    {
        [JsonProperty(PropertyName = "profile_link_text")]
        public string ProfileLinkText { get; set; }

        [JsonProperty(PropertyName = "profile_url")]
        public string ProfileUrl { get; set; }

        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
    }
}
