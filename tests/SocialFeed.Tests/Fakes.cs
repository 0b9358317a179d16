// Test doubles for the services the plug-in's builders and validators are handed.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LinqToTwitter;
using Nop.Core;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Services.Localization;
using ObneRia.Nop.EntitySettings.MarkerInterfaces;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.DTOs;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Services;

namespace SocialFeed.Tests
{
    public class FakeTwitterService : ITwitterService
    {
        /// <summary>
        /// GetTweets hands back this very list, not a copy, so changes a test makes after the call
        /// still show in what the caller holds.
        /// </summary>
        public List<Status> Statuses = new List<Status>();
        /// <summary>
        /// Counts GetTweets calls, so a test can see whether a second build reached the service at
        /// all.
        /// </summary>
        public int Calls;

        public Task<List<Status>> GetTweets(int socialNetworkId, int tweetsCount, Twitter twitterSettings)
        {
            Calls++;
            return Task.FromResult(Statuses);
        }

        public Task<SocialNetworkProfileInfo> GetTwitterUserProfileInfo(Twitter twitterSettings) => throw new NotImplementedException();
    }

    public class FakeSocialNetworkService : ISocialNetworkService
    {
        public Task AddOrUpdateEntitySettingsAsync<T>(T settings, int socialNetworkId) where T : IEntitySettings, new() => Task.CompletedTask;
        /// <summary>
        /// Each call returns a new T with default values, and AddOrUpdateEntitySettingsAsync stores
        /// nothing, so settings written in a test never come back.
        /// </summary>
        public Task<T> GetSocialNetworkSettingsAsync<T>(int socialNetworkId) where T : IEntitySettings, new() => Task.FromResult(new T());
        public Task<IList<SocialNetwork>> GetAllSocialNetworksAsync() => throw new NotImplementedException();
        public Task<SocialNetwork> GetSocialNetworkByIdAsync(int id) => throw new NotImplementedException();
        public Task DeleteAsync(SocialNetwork socialNetwork) => Task.CompletedTask;
        public Task InsertAsync(SocialNetwork socialNetwork) => Task.CompletedTask;
        public Task UpdateAsync(SocialNetwork socialNetwork) => Task.CompletedTask;
    }

    public class FakeStoreContext : IStoreContext
    {
        /// <summary>
        /// The current store is always Id 1 and the store scope is always 0.
        /// </summary>
        public Task<Store> GetCurrentStoreAsync() => Task.FromResult(new Store { Id = 1 });
        public Task<int> GetActiveStoreScopeConfigurationAsync() => Task.FromResult(0);
    }

    public class FakeLogger : Nop.Services.Logging.ILogger
    {
        /// <summary>
        /// Warnings are dropped, so a test can't observe what was logged.
        /// </summary>
        public Task WarningAsync(string message, Exception exception = null) => Task.CompletedTask;
    }

    /// <summary>Answers every resource key with the key itself.</summary>
    public class FakeLocalizationService : ILocalizationService
    {
        public Task<string> GetResourceAsync(string resourceKey) => Task.FromResult(resourceKey);

        /// <summary>
        /// Compiles the selector on each call and reads the value straight off the entity, ignoring
        /// the language and both flags.
        /// </summary>
        public Task<TPropType> GetLocalizedAsync<TEntity, TPropType>(TEntity entity, Expression<Func<TEntity, TPropType>> keySelector,
            int? languageId = null, bool returnDefaultValue = true, bool ensureTwoPublishedLanguages = true)
            where TEntity : BaseEntity, ILocalizedEntity => Task.FromResult(keySelector.Compile()(entity));

        public Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null) => Task.CompletedTask;
        public Task DeleteLocaleResourcesAsync(IList<string> resourceNames, int? languageId = null) => Task.CompletedTask;
    }
}

namespace SocialFeed.Tests
{
    public class FakeFacebookService : IFacebookService
    {
        public ObneRia.Nop.Plugins.SocialFeed.DTOs.Facebook.FeedWrapper Posts;

        /// <summary>
        /// Unset Posts makes this method throw at once, not return a faulted task; feedsCount and
        /// the settings are ignored.
        /// </summary>
        public Task<ObneRia.Nop.Plugins.SocialFeed.DTOs.Facebook.FeedWrapper> GetPosts(int feedsCount, ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings.Facebook facebookSettings) =>
            Posts == null ? throw new InvalidOperationException("refused") : Task.FromResult(Posts);

        public Task<SocialNetworkProfileInfo> GetProfileInfo(ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings.Facebook facebookSettings) => throw new NotImplementedException();
    }

    public class FakeInstagramService : IInstagramService
    {
        public ObneRia.Nop.Plugins.SocialFeed.Models.InstagramMediaModel Media;

        /// <summary>
        /// Returns Media as set, null if a test never set it; both arguments are ignored.
        /// </summary>
        public Task<ObneRia.Nop.Plugins.SocialFeed.Models.InstagramMediaModel> GetFeed(int socialNetworkId, Instagram instagramSettings) => Task.FromResult(Media);

        public Task<InstaSharp.Models.User> GetUser(Instagram instagramSettings) => throw new NotImplementedException();
    }
}
