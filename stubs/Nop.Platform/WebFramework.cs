// Stand-in for the store platform's Nop.Web.Framework library: base models and controllers, grid
// helpers, filters, display names, validator helpers, routing and menu contracts, and the work,
// store and web contexts of a request.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Nop.Core;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Core.Infrastructure;
using Nop.Services.Common;
using Nop.Services.Customers;
using Nop.Services.Localization;
using Nop.Services.Stores;

namespace Nop.Web.Framework
{
    public static class AreaNames
    {
        public const string Admin = "Admin";
    }

    public class WebWorkContext : IWorkContext
    {
        private readonly ILanguageService _languageService;
        private Language _language;

        public WebWorkContext(ILanguageService languageService) => _languageService = languageService;

        /// <summary>
        /// The stub always returns the fixed admin account, whatever the request; nopCommerce
        /// resolves the customer from the request's authentication or guest cookie.
        /// </summary>
        public Task<Customer> GetCurrentCustomerAsync()
            => Task.FromResult(new Customer { Id = CustomerService.AdminCustomerId, Username = "admin" });

        /// <summary>
        /// The stub takes the first language the service lists and keeps it for this object's life;
        /// nopCommerce picks the working language from the customer's saved choice and the store's
        /// default.
        /// </summary>
        public async Task<Language> GetWorkingLanguageAsync()
            => _language ??= (await _languageService.GetAllLanguagesAsync()).First();
    }

    /// <summary>The current store is the one whose Hosts list the request's host; otherwise the first store.</summary>
    public class WebStoreContext : IStoreContext
    {
        public const string StoreScopeAttribute = "AdminAreaStoreScopeConfiguration";
        private readonly IStoreService _storeService;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IGenericAttributeService _genericAttributeService;
        private readonly IWorkContext _workContext;

        public WebStoreContext(IStoreService storeService, IHttpContextAccessor httpContextAccessor,
            IGenericAttributeService genericAttributeService, IWorkContext workContext)
        {
            _storeService = storeService;
            _httpContextAccessor = httpContextAccessor;
            _genericAttributeService = genericAttributeService;
            _workContext = workContext;
        }

        public async Task<Store> GetCurrentStoreAsync()
        {
            var stores = await _storeService.GetAllStoresAsync();
            var host = _httpContextAccessor.HttpContext?.Request.Host.Host;
            return stores.FirstOrDefault(s => (s.Hosts ?? string.Empty).Split(',').Select(h => h.Trim())
                .Contains(host, StringComparer.OrdinalIgnoreCase)) ?? stores.First();
        }

        public async Task<int> GetActiveStoreScopeConfigurationAsync()
        {
            var stores = await _storeService.GetAllStoresAsync();
            if (stores.Count < 2)
                return 0;
            var storeId = await _genericAttributeService.GetAttributeAsync<int>(await _workContext.GetCurrentCustomerAsync(), StoreScopeAttribute);
            return stores.Any(s => s.Id == storeId) ? storeId : 0;
        }
    }

    public class WebHelper : IWebHelper
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public WebHelper(IHttpContextAccessor httpContextAccessor) => _httpContextAccessor = httpContextAccessor;

        public string GetThisPageUrl(bool includeQueryString)
        {
            // With no current request this throws, whereas nopCommerce's helper returns an empty
            // string.
            var request = _httpContextAccessor.HttpContext.Request;
            return includeQueryString ? request.GetEncodedUrl() : $"{request.Scheme}://{request.Host}{request.PathBase}{request.Path}";
        }

        public string GetStoreLocation()
        {
            var request = _httpContextAccessor.HttpContext?.Request;
            return request == null ? "/" : $"{request.Scheme}://{request.Host}{request.PathBase}/";
        }
    }
}

namespace Nop.Web.Framework.Infrastructure
{
    public static class PublicWidgetZones
    {
        public static readonly IList<string> All = new List<string>
        {
            "header_menu_before", "header_menu_after", "mob_header_menu_before", "mob_header_menu_after",
            "home_page_top", "home_page_bottom"
        };
    }
}

namespace Nop.Web.Framework.Models
{
    public record BaseNopModel
    {
    }

    public record BaseNopEntityModel : BaseNopModel
    {
        public int Id { get; set; }
    }

    /// <summary>Paging parameters the admin grid posts: start, length and draw.</summary>
    public record BaseSearchModel : BaseNopModel
    {
        public int Start { get; set; }
        public int Length { get; set; } = 10;
        public string Draw { get; set; }
        public int Page => Length == 0 ? 1 : Start / Length + 1;
        public int PageSize => Length;
    }

    public record BasePagedListModel<T> : BaseNopModel
    {
        public IEnumerable<T> Data { get; set; }
        public string Draw { get; set; }
        public int RecordsFiltered { get; set; }
        public int RecordsTotal { get; set; }
    }

    public interface ILocalizedLocaleModel
    {
        int LanguageId { get; set; }
    }

    public interface ILocalizedModel<TLocalizedModel>
    {
        IList<TLocalizedModel> Locales { get; set; }
    }
}

namespace Nop.Web.Framework.Models.Extensions
{
    using Nop.Web.Framework.Models;

    public static class PagedListExtensions
    {
        public static TListModel PrepareToGrid<TListModel, TModel, TObject>(this TListModel listModel, BaseSearchModel searchModel,
            IPagedList<TObject> objectList, Func<IEnumerable<TModel>> dataFillFunction) where TListModel : BasePagedListModel<TModel>
        {
            listModel.Data = dataFillFunction()?.ToList();
            listModel.Draw = searchModel?.Draw;
            listModel.RecordsTotal = objectList?.TotalCount ?? 0;
            listModel.RecordsFiltered = objectList?.TotalCount ?? 0;
            return listModel;
        }
    }
}

namespace Nop.Web.Framework.Mvc.Filters
{
    /// <summary>Sets a bool action parameter to whether the posted form holds a field of the given name.</summary>
    public class ParameterBasedOnFormNameAttribute : ActionFilterAttribute
    {
        private readonly string _formKeyName;
        private readonly string _actionParameterName;

        public ParameterBasedOnFormNameAttribute(string formKeyName, string actionParameterName)
        {
            _formKeyName = formKeyName;
            _actionParameterName = actionParameterName;
        }

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var request = context.HttpContext.Request;
            context.ActionArguments[_actionParameterName] = request.HasFormContentType && request.Form.ContainsKey(_formKeyName);
        }
    }
}

namespace Nop.Web.Framework.Mvc.ModelBinding
{
    /// <summary>Display name read from the locale resources of the working language.</summary>
    public class NopResourceDisplayNameAttribute : DisplayNameAttribute
    {
        public NopResourceDisplayNameAttribute(string resourceKey) => ResourceKey = resourceKey;

        public string ResourceKey { get; }

        public override string DisplayName
            => EngineContext.Resolve<ILocalizationService>().GetResourceAsync(ResourceKey).GetAwaiter().GetResult();
    }
}

namespace Nop.Web.Framework.Validators
{
    public static class ValidatorExtensions
    {
        public static IRuleBuilderOptions<T, TProperty> WithMessageAwait<T, TProperty>(this IRuleBuilderOptions<T, TProperty> rule, Task<string> errorMessage)
            => rule.WithMessage(errorMessage.GetAwaiter().GetResult());
    }
}

namespace Nop.Web.Framework.Controllers
{
    public abstract class BaseController : Controller
    {
    }

    /// <summary>
    /// Only the area is set here; nopCommerce's admin base controller also carries admin
    /// authorization, IP, vendor and antiforgery filters, and actions here run without them.
    /// </summary>
    [Area(AreaNames.Admin)]
    public abstract class BaseAdminController : BaseController
    {
    }
}

namespace Nop.Web.Framework.Menu
{
    public class SiteMapNode
    {
        public string SystemName { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public IList<SiteMapNode> ChildNodes { get; set; } = new List<SiteMapNode>();
    }
}

namespace Nop.Web.Framework.Mvc.Routing
{
    public interface IRouteProvider
    {
        void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder);
        int Priority { get; }
    }
}

namespace Nop.Web.Controllers
{
    public abstract class BasePublicController : Nop.Web.Framework.Controllers.BaseController
    {
    }
}

namespace Nop.Web.Areas.Admin.Models.Common
{
    public record StoreScopeConfigurationModel : Nop.Web.Framework.Models.BaseNopModel
    {
    }
}
