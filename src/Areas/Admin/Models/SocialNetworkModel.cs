/*
 * Edit model for one configured social network: its name, a type picked from
 * AvailableSocialNetworks, and a nested SettingModels object for that network's settings.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models
{
    using System.Collections.Generic;

    using Microsoft.AspNetCore.Mvc.Rendering;

    using global::Nop.Web.Framework.Models;
    using global::Nop.Web.Framework.Mvc.ModelBinding;

    using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;

    public record SocialNetworkModel : BaseNopEntityModel
    {
        /// <summary>
        /// Both members are created up front, so the form and model binding find non-null objects
        /// on a fresh create.
        /// </summary>
        public SocialNetworkModel()
        {
            this.AvailableSocialNetworks = new List<SelectListItem>();
            this.SettingModels = new SettingModels();
        }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.Name")]
        public string Name { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.SocialFeed.Admin.SocialNetwork.Type")]
        public string Type { get; set; }

        public IList<SelectListItem> AvailableSocialNetworks { get; set; }

        public SettingModels SettingModels { get; set; }

        public bool IsTrialVersion { get; set; }
    }
}
