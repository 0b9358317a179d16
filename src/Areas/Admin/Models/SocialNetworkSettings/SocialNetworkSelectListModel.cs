/*
 * Adds a TypeName string to the standard MVC select-list item, beside its text and value.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings
{
    public class SocialNetworkSelectListModel : SelectListItem
    {
        public string TypeName { get; set; }
    }
}
