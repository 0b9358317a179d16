/*
 * Stores social feed records through the store platform's repository and publishes an entity event
 * after each insert, update or delete. Feeds for a page area are found by joining feeds with the
 * widget mapping table. That join keeps only mappings whose EntityType equals the plugin's
 * constant, so mappings for other entity types sharing the table are ignored. Reads build LINQ
 * queries on the repository's Table and materialize them with ToListAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nop.Core.Events;
using Nop.Data;
using ObneRia.Nop.Mappings.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Domain;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public class SocialFeedService : ISocialFeedService
    {
        private readonly IRepository<Domain.SocialFeed> _socialFeedRepository;
        private readonly IRepository<EntityWidgetMapping> _entityWidgetMappingRepository;
        private readonly IEventPublisher _eventPublisher;

        public SocialFeedService(
            IRepository<Domain.SocialFeed> socialFeedRepository,
            IRepository<EntityWidgetMapping> entityWidgetMappingRepository,
            IEventPublisher eventPublisher)
        {
            this._socialFeedRepository = socialFeedRepository;
            this._entityWidgetMappingRepository = entityWidgetMappingRepository;
            this._eventPublisher = eventPublisher;
        }

        /// <summary>
        /// A null argument returns every feed, while true or false filters on Published.
        /// </summary>
        public async Task<IList<Domain.SocialFeed>> GetAllSocialFeedsAsync(bool? published = null)
        {
            var query = this._socialFeedRepository.Table;

            if (published != null)
            {
                query = query.Where(x => x.Published == published);
            }

            return await query.ToListAsync();
        }

        public async Task<Domain.SocialFeed> GetSocialFeedByIdAsync(int id)
        {
            return await this._socialFeedRepository.GetByIdAsync(id);
        }

        /// <summary>
        /// A feed is returned only if it belongs to storeId, is published, and has a mapping for
        /// this zone. Results are ordered by the mapping's DisplayOrder. The join yields one row
        /// per mapping, so a feed mapped twice to the same zone appears twice.
        /// </summary>
        public async Task<IList<Domain.SocialFeed>> GetSocialFeedsForCurrentStoreByWidgetZoneAsync(string widgetZone, int storeId)
        {
            var pluginEntityTypeValue = Plugin.EntityType;

            return await (from socialFeed in this._socialFeedRepository.Table
                                join widgetMapping in this._entityWidgetMappingRepository.Table on socialFeed.Id equals widgetMapping.EntityId
                                where socialFeed.StoreId == storeId &&
                                      socialFeed.Published == true &&
                                      widgetMapping.EntityType == pluginEntityTypeValue &&
                                      widgetMapping.WidgetZone == widgetZone
                                orderby widgetMapping.DisplayOrder
                                select socialFeed).ToListAsync();
        }

        public async Task DeleteAsync(Domain.SocialFeed socialFeed)
        {
            // A null argument throws before the repository call, so no event is published for it.
            if (socialFeed == null)
            {
                throw new ArgumentNullException("socialFeed");
            }

            await this._socialFeedRepository.DeleteAsync(socialFeed);

            // The event is published only after the repository delete has completed.
            await this._eventPublisher.EntityDeletedAsync(socialFeed);
        }

        public async Task InsertAsync(Domain.SocialFeed socialFeed)
        {
            if (socialFeed == null)
            {
                throw new ArgumentNullException("socialFeed");
            }

            await this._socialFeedRepository.InsertAsync(socialFeed);

            //event notification
            await this._eventPublisher.EntityInsertedAsync(socialFeed);
        }

        public async Task UpdateAsync(Domain.SocialFeed socialFeed)
        {
            if (socialFeed == null)
            {
                throw new ArgumentNullException("socialFeed");
            }

            await this._socialFeedRepository.UpdateAsync(socialFeed);

            //event notification
            await this._eventPublisher.EntityUpdatedAsync(socialFeed);
        }
    }
}
