/*
 * Search model for the network grid, carrying only the inherited paging parameters.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    using global::Nop.Web.Framework.Models;

    public record SocialNetworkSearchModel : BaseSearchModel
    {
    }
}
