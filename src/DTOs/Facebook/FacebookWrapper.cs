/*
 * Shapes for deserializing a feed JSON response with Newtonsoft.Json. JsonProperty names map
 * snake_case keys such as full_picture and created_time onto the properties. FeedWrapper carries
 * no JSON names and pairs a Source profile with its Feed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObneRia.Nop.Plugins.SocialFeed.DTOs.Facebook
{
    public class Feed
    {
        [JsonProperty("data")]
        public IList<FeedData> Data { get; set; }
    }

    public class FeedData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Holds the full_picture URL as a plain string, unlike Source.Picture, which is a nested
        /// object reached through data.url.
        /// </summary>
        [JsonProperty("full_picture")]
        public string Picture { get; set; }

        [JsonProperty("from")]
        public From From { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        /// <summary>
        /// Newtonsoft.Json converts the created_time string into a DateTime during deserialization.
        /// </summary>
        [JsonProperty("created_time")]
        public System.DateTime CreatedTime { get; set; }
    }

    public class FeedWrapper
    {
        public Source Source { get; set; }

        public Feed Feed { get; set; }
    }

    public class From
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }
    }

    public class Picture
    {
        [JsonProperty("data")]
        public PictureData Data { get; set; }
    }

    public class PictureData
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }

    public class Source
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("picture")]
        public Picture Picture { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }
    }
}
