/*
 * Holds the Graph API media response: data is the list of media items. Each item's lowercase
 * property names match the JSON field names, so Newtonsoft maps them without attributes.
 */
using System.Collections.Generic;

namespace ObneRia.Nop.Plugins.SocialFeed.Models
{
    public class InstagramMediaItemModel
    {
        public string caption { get; set; }

        public string id { get; set; }

        public string media_type { get; set; }

        public string media_url { get; set; }

        public string permalink { get; set; }

        public string thumbnail_url { get; set; }

        public string timestamp { get; set; }

        public string username { get; set; }
    }

    public class InstagramMediaModel
    {
        /// <summary>
        /// This is a public field rather than a property, and Newtonsoft still fills it from the
        /// JSON data array.
        /// </summary>
        public IList<InstagramMediaItemModel> data;
    }
}
