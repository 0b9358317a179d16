// Stand-in for the plug-in maker's ObneRia.Nop.Mappings library, written from its callers in the
// plug-in: the widget zones an entity shows in, kept in the EntityWidgetMapping table, with its
// service, installer and a small admin controller and view component to add and remove them.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewComponents;
using Nop.Core;
using Nop.Data;
using Nop.Web.Framework.Controllers;
using Nop.Web.Framework.Infrastructure;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Framework.Domain.Enums;
using ObneRia.Nop.Mappings.Domain;

namespace ObneRia.Nop.Mappings.Domain
{
    public class EntityWidgetMapping : BaseEntity
    {
        public EntityType EntityType { get; set; }
        public int EntityId { get; set; }
        public string WidgetZone { get; set; }
        public int DisplayOrder { get; set; }
    }
}

namespace ObneRia.Nop.Mappings.Data
{
    public static class MappingTables
    {
    }
}

namespace ObneRia.Nop.Mappings.Services
{
    public interface IEntityWidgetMappingService
    {
        Task<IList<EntityWidgetMapping>> GetAllEntityWidgetMappingsByEntityTypeAsync(EntityType entityType);
    }

    public interface IMappingInstallerService
    {
        Task InstallMappingsForEntityAsync(EntityType entityType);
        Task UnInstallMappingsForEntityAsync(EntityType entityType);
    }

    public class EntityWidgetMappingService : IEntityWidgetMappingService, IMappingInstallerService
    {
        private readonly IRepository<EntityWidgetMapping> _repository;
        private readonly NopDataConnection _dataConnection;

        public EntityWidgetMappingService(IRepository<EntityWidgetMapping> repository, NopDataConnection dataConnection)
        {
            _repository = repository;
            _dataConnection = dataConnection;
        }

        public async Task<IList<EntityWidgetMapping>> GetAllEntityWidgetMappingsByEntityTypeAsync(EntityType entityType)
            => await _repository.Table.Where(m => m.EntityType == entityType).OrderBy(m => m.DisplayOrder).ToListAsync();

        public Task InstallMappingsForEntityAsync(EntityType entityType) => _dataConnection.CreateTableIfMissingAsync<EntityWidgetMapping>();

        public async Task UnInstallMappingsForEntityAsync(EntityType entityType)
        {
            foreach (var mapping in await GetAllEntityWidgetMappingsByEntityTypeAsync(entityType))
                await _repository.DeleteAsync(mapping);
        }
    }
}

namespace ObneRia.Nop.Mappings.Areas.Admin
{
    [ManagePluginsAdminAuthorize("ObneRia.Nop.Mappings")]
    public class EntityWidgetMappingAdminController : BaseAdminController
    {
        private readonly IRepository<EntityWidgetMapping> _repository;

        public EntityWidgetMappingAdminController(IRepository<EntityWidgetMapping> repository) => _repository = repository;

        [HttpPost]
        public async Task<IActionResult> Add(EntityWidgetMapping mapping, string returnUrl)
        {
            mapping.Id = 0;
            if (!string.IsNullOrEmpty(mapping.WidgetZone))
                await _repository.InsertAsync(mapping);
            return LocalRedirect(returnUrl);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(int id, string returnUrl)
        {
            var mapping = await _repository.GetByIdAsync(id);
            if (mapping != null)
                await _repository.DeleteAsync(mapping);
            return LocalRedirect(returnUrl);
        }
    }

    /// <summary>Lists an entity's widget zones with a remove button each, and a form to add one.</summary>
    [ViewComponent(Name = "EntityWidgetMappings")]
    public class EntityWidgetMappingsViewComponent : ViewComponent
    {
        private readonly IRepository<EntityWidgetMapping> _repository;

        public EntityWidgetMappingsViewComponent(IRepository<EntityWidgetMapping> repository) => _repository = repository;

        public async Task<IViewComponentResult> InvokeAsync(EntityType entityType, int entityId)
        {
            var mappings = await _repository.Table.Where(m => m.EntityType == entityType && m.EntityId == entityId)
                .OrderBy(m => m.DisplayOrder).ToListAsync();
            var returnUrl = WebUtility.HtmlEncode(HttpContext.Request.Path + HttpContext.Request.QueryString);
            var html = new StringBuilder("<table class=\"widget-zones\"><tr><th>Widget zone</th><th>Display order</th><th></th></tr>");
            foreach (var mapping in mappings)
                html.Append($"<tr><td>{WebUtility.HtmlEncode(mapping.WidgetZone)}</td><td>{mapping.DisplayOrder}</td><td>" +
                    $"<form method=\"post\" action=\"/Admin/EntityWidgetMappingAdmin/Delete\"><input type=\"hidden\" name=\"id\" value=\"{mapping.Id}\" />" +
                    $"<input type=\"hidden\" name=\"returnUrl\" value=\"{returnUrl}\" /><button type=\"submit\">Remove</button></form></td></tr>");
            html.Append("</table><form method=\"post\" action=\"/Admin/EntityWidgetMappingAdmin/Add\">" +
                $"<input type=\"hidden\" name=\"EntityType\" value=\"{entityType}\" /><input type=\"hidden\" name=\"EntityId\" value=\"{entityId}\" />" +
                $"<input type=\"hidden\" name=\"returnUrl\" value=\"{returnUrl}\" /><select name=\"WidgetZone\">");
            foreach (var zone in PublicWidgetZones.All)
                html.Append($"<option>{zone}</option>");
            html.Append("</select> <input type=\"number\" name=\"DisplayOrder\" value=\"0\" /> <button type=\"submit\">Add widget zone</button></form>");
            return new HtmlContentViewComponentResult(new HtmlString(html.ToString()));
        }
    }
}
