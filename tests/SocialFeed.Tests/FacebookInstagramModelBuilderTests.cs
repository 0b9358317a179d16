/*
 * Tests the plug-in's Facebook and Instagram model builders against fakes, with a real
 * MemoryCacheManager and one network record. The Facebook tests check the HTML built from post
 * text and that the page's details reach every post, and that a refused call gives an empty feed.
 * The Instagram tests check the count limit, the choice of media URL, date parsing and the user
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nop.Core.Caching;
using ObneRia.Nop.Plugins.SocialFeed.DTOs.Facebook;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.ModelBuilders;
using ObneRia.Nop.Plugins.SocialFeed.Models;
using Xunit;

namespace SocialFeed.Tests
{
    public class FacebookInstagramModelBuilderTests
    {
        /// <summary>
        /// Runs the plug-in's Register once, before any test; the collection it fills is then
        /// thrown away, so only what Register does beyond filling it can matter here.
        /// </summary>
        static FacebookInstagramModelBuilderTests() => new ObneRia.Nop.Plugins.SocialFeed.Infrastructure.DependancyRegister().Register(new Microsoft.Extensions.DependencyInjection.ServiceCollection());

        private static readonly ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetwork Network = new ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetwork { Id = 1, Type = SocialNetworkType.Facebook };
        /// <summary>
        /// xUnit makes a new instance per test, so every test starts with fakes whose Posts and
        /// Media are null until it sets them.
        /// </summary>
        private readonly FakeFacebookService _facebook = new FakeFacebookService();
        private readonly FakeInstagramService _instagram = new FakeInstagramService();

        /// <summary>
        /// Each call builds with a new cache, so nothing cached in one build reaches the next.
        /// </summary>
        private Task<ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Facebook.FacebookModel> BuildFacebookAsync() =>
            new FacebookModelBuilder(new FakeSocialNetworkService(), _facebook, new FakeStoreContext(), new FakeLogger(), new MemoryCacheManager()).BuildContentModelAsync(Network, 5);

        private Task<ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Instagram.InstagramModel> BuildInstagramAsync(int count) =>
            new InstagramModelBuilder(new FakeSocialNetworkService(), new FakeStoreContext(), _instagram, new FakeLogger(), new MemoryCacheManager()).BuildContentModelAsync(Network, count);

        /// <summary>
        /// The message doubles as the post id, so Post(null) gives null Id and Message.
        /// </summary>
        private static FeedData Post(string message) => new FeedData { Id = message, Message = message, From = new From { Name = "Cafe" } };

        [Fact]
        public async Task Facebook_links_and_hashtags_become_html_and_every_post_gets_the_page()
        {
            _facebook.Posts = new FeedWrapper
            {
                Source = new Source { Name = "Cafe", Link = "https://fb/cafe", Picture = new Picture { Data = new PictureData { Url = "https://fb/p.jpg" } } },
                Feed = new Feed { Data = new List<FeedData> { Post("New #menu at https://cafe.example/m?a=1&b=2#top <b>"), Post(null) } }
            };

            var feeds = (await BuildFacebookAsync()).FacebookFeeds;

            // '#menu' becomes a hashtag link; the URL becomes a link with & encoded as &amp; in
            // both href and text, while '#top' stays; '<b>' is HTML-encoded, not kept as markup.
            Assert.Equal("New <a href='https://facebook.com/hashtag/menu'>#menu</a> at "
                + "<a href='https://cafe.example/m?a=1&amp;b=2#top'>https://cafe.example/m?a=1&amp;b=2#top</a> &lt;b&gt;", feeds[0].Message);
            Assert.Null(feeds[1].Message);
            Assert.All(feeds, f => Assert.Equal(("Cafe", "https://fb/cafe", "https://fb/p.jpg"), (f.SourceModel.Name, f.SourceModel.Link, f.SourceModel.PictureUrl)));
        }

        [Fact]
        public async Task Facebook_refusal_leaves_an_empty_feed()
        {
            // Posts is left null, so the fake throws; the builder must absorb that and return an
            // empty feed.
            Assert.Empty((await BuildFacebookAsync()).FacebookFeeds);
        }

        private static InstagramMediaItemModel Item(string type, string timestamp = "2026-03-04T10:00:00") =>
            new InstagramMediaItemModel { media_type = type, media_url = type + ".jpg", thumbnail_url = type + "-thumb.jpg", timestamp = timestamp, username = "cafe_" + type };

        [Fact]
        public async Task Instagram_keeps_the_asked_count_shows_video_thumbnails_and_links_the_first_user()
        {
            _instagram.Media = new InstagramMediaModel { data = new List<InstagramMediaItemModel> { Item("VIDEO"), Item("IMAGE"), Item("CAROUSEL_ALBUM") } };

            // Count 2 keeps VIDEO and IMAGE only: VIDEO shows its thumbnail_url, IMAGE its
            // media_url, and the user name and profile link come from the first item.
            var model = await BuildInstagramAsync(2);

            Assert.Equal(new[] { "VIDEO-thumb.jpg", "IMAGE.jpg" }, model.InstagramMedia.Select(m => m.MediaUrl));
            Assert.Equal(new DateTime(2026, 3, 4, 10, 0, 0), model.InstagramMedia[0].CreateDate);
            Assert.Equal(("cafe_VIDEO", "https://www.instagram.com/cafe_VIDEO"), (model.UserName, model.ProfileUrl));
        }

        [Fact]
        public async Task Instagram_unreadable_timestamp_leaves_no_media_and_no_user()
        {
            _instagram.Media = new InstagramMediaModel { data = new List<InstagramMediaItemModel> { Item("IMAGE", "not a date") } };

            // With its one timestamp unreadable, the whole result comes back with no media and no
            // user name.
            var model = await BuildInstagramAsync(5);

            Assert.Empty(model.InstagramMedia);
            Assert.Null(model.UserName);
        }
    }
}
