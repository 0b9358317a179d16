/*
 * Paged grid result that wraps the social network rows for the admin list.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    using global::Nop.Web.Framework.Models;

    public record SocialNetworkListModel : BasePagedListModel<SocialNetworkModel>
    {
    }
}
