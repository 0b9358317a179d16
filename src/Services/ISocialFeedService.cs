/*
 * Asynchronous contract for social feed records: list them with an optional published flag, get
 * one by id, get those for a widget zone in a given store, and insert, update or delete one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public interface ISocialFeedService
    {
        Task<IList<Domain.SocialFeed>> GetAllSocialFeedsAsync(bool? published = null);

        Task<Domain.SocialFeed> GetSocialFeedByIdAsync(int id);

        Task<IList<Domain.SocialFeed>> GetSocialFeedsForCurrentStoreByWidgetZoneAsync(string widgetZone, int storeId);

        Task DeleteAsync(Domain.SocialFeed socialFeed);

        Task InsertAsync(Domain.SocialFeed socialFeed);

        Task UpdateAsync(Domain.SocialFeed socialFeed);
    }
}
