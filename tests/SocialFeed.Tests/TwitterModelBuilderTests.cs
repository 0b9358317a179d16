/*
 * Builds the Twitter content model from statuses put into a fake Twitter service, checking the
 * HTML text the builder produces and that asking for no posts makes no call. xUnit creates a new
 * instance per test, so the service's statuses and call count start empty, and each build uses a
 * new builder with a new memory cache.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LinqToTwitter;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Caching;
using ObneRia.Nop.Plugins.SocialFeed.Enum;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure;
using ObneRia.Nop.Plugins.SocialFeed.ModelBuilders;
using Xunit;

namespace SocialFeed.Tests
{
    public class TwitterModelBuilderTests
    {
        /// <summary>
        /// The static constructor runs the plug-in's DependancyRegister once, before the first test
        /// in the class, into a collection that is then dropped.
        /// </summary>
        static TwitterModelBuilderTests() => new DependancyRegister().Register(new ServiceCollection());

        private readonly FakeTwitterService _twitter = new FakeTwitterService();

        private Task<ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter.TwitterModel> BuildAsync(int count) =>
            new TwitterModelBuilder(new FakeSocialNetworkService(), new FakeStoreContext(), _twitter, new FakeLogger(), new MemoryCacheManager())
                .BuildContentModelAsync(new ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetwork { Id = 1, Type = SocialNetworkType.Twitter }, count);

        [Fact]
        public async Task Links_mentions_hashtags_and_media_become_html()
        {
            var media = new MediaEntity { Url = "https://t.co/pic", MediaUrlHttps = "https://img/1.jpg" };
            _twitter.Statuses.Add(new Status
            {
                StatusID = 7, CreatedAt = new DateTime(2026, 1, 2), User = new User { ScreenNameResponse = "shop" },
                Text = "Hi @anna see #sale https://shop.example/a?x=1 & https://t.co/pic",
                Entities = new Entities { MediaEntities = new List<MediaEntity> { media, media } }
            });

            var model = await BuildAsync(5);

            var status = Assert.Single(model.TwitterStatuses);
            // The media entity is listed twice yet yields one img, which replaces its t.co URL;
            // the bare & becomes &amp;, the mention and hashtag become links, and the query string
            // survives in the link.
            Assert.Equal("Hi <a href='https://twitter.com/anna'>@anna</a> see "
                + "<a href='https://twitter.com/hashtag/sale?src=hash'>#sale</a> "
                + "<a href='https://shop.example/a?x=1'>https://shop.example/a?x=1</a> &amp; <img src='https://img/1.jpg' />", status.Text);
            Assert.Equal("shop", status.UserModel.ScreenNameResponse);
            Assert.Equal(7UL, status.StatusID);
        }

        [Fact]
        public async Task No_posts_asked_means_no_request()
        {
            // A count of 0 must return an empty list without calling the service.
            var model = await BuildAsync(0);

            Assert.Empty(model.TwitterStatuses);
            Assert.Equal(0, _twitter.Calls);
        }
    }
}
