/*
 * Clears the extension's cached data whenever the records behind it change. The store platform publishes
 * an event after each insert, update or delete of an entity, and this class handles those events
 * for social networks, social feeds and widget mappings. Each handler removes every cache entry
 * whose key starts with CachePattern, which covers the widget dictionary and all feed keys, so the
 * next request rebuilds them from current data. Widget mapping events count only when the mapping
 * belongs to this extension's entity type.
 */
using System.Threading.Tasks;
using Nop.Core.Caching;
using Nop.Core.Events;
using Nop.Services.Events;
using ObneRia.Nop.Mappings.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Cache
{
    public class SocialFeedModelCacheEventConsumer :
        IConsumer<EntityInsertedEvent<Domain.SocialNetwork>>,
        IConsumer<EntityDeletedEvent<Domain.SocialNetwork>>,
        IConsumer<EntityUpdatedEvent<Domain.SocialNetwork>>,
        IConsumer<EntityInsertedEvent<Domain.SocialFeed>>,
        IConsumer<EntityDeletedEvent<Domain.SocialFeed>>,
        IConsumer<EntityUpdatedEvent<Domain.SocialFeed>>,

        IConsumer<EntityInsertedEvent<EntityWidgetMapping>>,
        IConsumer<EntityDeletedEvent<EntityWidgetMapping>>,
        IConsumer<EntityUpdatedEvent<EntityWidgetMapping>>
    {
        private readonly IStaticCacheManager _staticCacheManager;

        public SocialFeedModelCacheEventConsumer(IStaticCacheManager staticCacheManager)
        {
            _staticCacheManager = staticCacheManager;
        }

        public async Task HandleEventAsync(EntityInsertedEvent<Domain.SocialNetwork> eventMessage)
        {
            // Clearing by prefix rather than by a single key is needed because feed keys embed
            // caller values, so the exact keys affected by a change are not known here.
            await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
        }

        public async Task HandleEventAsync(EntityDeletedEvent<Domain.SocialNetwork> eventMessage)
        {
            await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
        }

        public async Task HandleEventAsync(EntityUpdatedEvent<Domain.SocialNetwork> eventMessage)
        {
            await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
        }

        public async Task HandleEventAsync(EntityInsertedEvent<Domain.SocialFeed> eventMessage)
        {
            await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
        }

        public async Task HandleEventAsync(EntityDeletedEvent<Domain.SocialFeed> eventMessage)
        {
            await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
        }

        public async Task HandleEventAsync(EntityUpdatedEvent<Domain.SocialFeed> eventMessage)
        {
            await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
        }

        public async Task HandleEventAsync(EntityInsertedEvent<EntityWidgetMapping> eventMessage)
        {
            // Widget mappings also exist for other entity types; checking EntityType keeps their
            // placement changes from flushing this extension's cache.
            if (eventMessage.Entity.EntityType == Plugin.EntityType)
            {
                await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
            }
        }

        public async Task HandleEventAsync(EntityDeletedEvent<EntityWidgetMapping> eventMessage)
        {
            if (eventMessage.Entity.EntityType == Plugin.EntityType)
            {
                await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
            }
        }

        public async Task HandleEventAsync(EntityUpdatedEvent<EntityWidgetMapping> eventMessage)
        {
            if (eventMessage.Entity.EntityType == Plugin.EntityType)
            {
                await _staticCacheManager.RemoveByPrefixAsync(CacheKeys.CachePattern);
            }
        }
    }
}
