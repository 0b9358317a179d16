/*
 * Defines the cache keys for the extension's cached widgets and feeds. Every key text and prefix
 * starts with CachePattern, so removing by that prefix clears all of them at once.
 */
using Nop.Core.Caching;

namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants
{
    public class CacheKeys
    {
        public const string CachePattern = "nop.pres.socialfeed.";

        public const string WidgetDictionaryCachePattern = "nop.pres.socialfeed.widgetdictionary";

        public const string WidgetDictionaryKey = "nop.pres.socialfeed.widgetdictionary";
        /// <summary>
        /// The numbered placeholders are filled with the caller's values when the key is prepared,
        /// so each combination of values is cached separately.
        /// </summary>
        public const string SocialFeedWidgetKey = "nop.pres.socialfeed.-{0}-{1}";
        public const string SocialFeedsKey = "nop.pres.socialfeed.-{0}-{1}-{2}-{3}";
        public const string PinterestKey = "nop.pres.socialfeed.-{0}-{1}-{2}-{3}-{4}";
        public const string InstagramKey = "nop.pres.socialfeed.-{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}";
        public const string FacebookKey = "nop.pres.socialfeed.-{0}-{1}-{2}-{3}-{4}-{5}";
        public const string GooglePlusKey = "nop.pres.socialfeed.-{0}-{1}-{2}-{3}-{4}-{5}";

        public static CacheKey WidgetDictionaryCacheKey => new CacheKey(WidgetDictionaryKey, WidgetDictionaryKey, CachePattern);

        public static CacheKey SocialFeedWidgetCacheKey => new
            CacheKey(SocialFeedWidgetKey, CachePattern);

        /// <summary>
        /// Each property builds a new CacheKey on every read, so setting CacheTime here changes no
        /// shared object; the store platform counts CacheTime in minutes, giving these feed entries three
        /// minutes.
        /// </summary>
        public static CacheKey SocialFeedsCacheKey => new
            CacheKey(SocialFeedsKey, CachePattern)
        { CacheTime = 3 };

        public static CacheKey PinterestCacheKey => new CacheKey(PinterestKey,
            CachePattern, SocialFeedsKey)
        { CacheTime = 3 };

        public static CacheKey InstagramCacheKey => new CacheKey(InstagramKey,
            CachePattern, SocialFeedsKey)
        { CacheTime = 3 };


        public static CacheKey FacebookCacheKey => new CacheKey(FacebookKey, CachePattern, SocialFeedsKey)
        { CacheTime = 3 };


        public static CacheKey GooglePlusCacheKey => new CacheKey(GooglePlusKey, CachePattern, SocialFeedsKey)
        { CacheTime = 3 };
    }
}
