/*
 * Pinterest OAuth addresses: the access-code page, which ends in '?', and the API root.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Constants
{
    public static class UriConstants
    {
        /// <summary>
        /// Query parameters are appended directly after the trailing '?'.
        /// </summary>
        public const string PinterestAccessCodeUri = "https://api.pinterest.com/oauth/?";

        public const string PinterestAccessTokenUri = "https://api.pinterest.com/";
    }
}
