// Stand-in store host: does the store platform's part for the plug-in (start-up, DI, routes, admin
// area, settings and DB tables, widget zones). Sign-in is not rebuilt: the current customer is the
// store's admin.
using System;
using System.Linq;
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Razor.RuntimeCompilation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Configuration;
using Nop.Core.Domain.Common;
using Nop.Core.Domain.Configuration;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Core.Events;
using Nop.Core.Infrastructure;
using Nop.Data;
using Nop.Services.Common;
using Nop.Services.Configuration;
using Nop.Services.Customers;
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Services.Logging;
using Nop.Services.Messages;
using Nop.Services.Plugins;
using Nop.Services.Stores;
using Nop.Web.Framework;
using Nop.Web.Framework.Infrastructure;
using Nop.Web.Framework.Menu;
using Nop.Web.Framework.Mvc.Routing;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SOCIAL_API_BASE_ADDRESS")))
    Environment.SetEnvironmentVariable("SOCIAL_API_BASE_ADDRESS", builder.Configuration["SocialApiBaseAddress"]);
var connectionString = builder.Configuration.GetConnectionString("Default");
var services = builder.Services;

services.AddControllersWithViews(o => o.SuppressAsyncSuffixInActionNames = false).AddRazorRuntimeCompilation();
services.Configure<MvcRazorRuntimeCompilationOptions>(o => o.FileProviders.Add(new PhysicalFileProvider(AppContext.BaseDirectory)));
services.AddDistributedMemoryCache().AddSession().AddHttpContextAccessor();
services.AddFluentValidationAutoValidation();
services.AddScoped(_ => new NopDataConnection(connectionString));
services.AddScoped(typeof(IRepository<>), typeof(EntityRepository<>));
services.AddScoped<IEventPublisher, EventPublisher>();
services.AddScoped<ISettingService, SettingService>();
services.AddScoped<LocalizationService>();
services.AddScoped<ILocalizationService>(p => p.GetRequiredService<LocalizationService>());
services.AddScoped<ILocalizedEntityService>(p => p.GetRequiredService<LocalizationService>());
services.AddScoped<ILanguageService, LanguageService>();
services.AddScoped<IStoreService, StoreService>();
services.AddScoped<IStoreMappingService, StoreMappingService>();
services.AddScoped<ILogger, DefaultLogger>();
services.AddScoped<ICustomerService, CustomerService>();
services.AddScoped<IGenericAttributeService, GenericAttributeService>();
services.AddScoped<INotificationService, NotificationService>();
services.AddScoped<IWorkContext, WebWorkContext>();
services.AddScoped<IStoreContext, WebStoreContext>();
services.AddScoped<IWebHelper, WebHelper>();
services.AddSingleton<IStaticCacheManager, MemoryCacheManager>();
services.AddSingleton<INopFileProvider, NopFileProvider>();

foreach (var type in TypeFinder.FindClassesOfType(typeof(object)).Where(t => !t.IsAbstract && !t.IsInterface))
{
    foreach (var consumer in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConsumer<>)))
        services.AddScoped(consumer, type);
    if (typeof(ISettings).IsAssignableFrom(type))
        services.AddScoped(type, p => p.GetRequiredService<ISettingService>()
            .LoadSettingAsync(type, p.GetRequiredService<IStoreContext>().GetCurrentStoreAsync().Result.Id).Result);
    if (typeof(IPlugin).IsAssignableFrom(type))
        services.AddScoped(typeof(IPlugin), type);
    if (typeof(IValidator).IsAssignableFrom(type) && type.BaseType is { IsGenericType: true } baseType)
        services.AddScoped(typeof(IValidator<>).MakeGenericType(baseType.GetGenericArguments()[0]), type);
}
var startups = TypeFinder.FindClassesOfType(typeof(INopStartup)).Select(t => (INopStartup)Activator.CreateInstance(t)).OrderBy(s => s.Order).ToList();
startups.ForEach(s => s.ConfigureServices(services, builder.Configuration));
foreach (var registrar in TypeFinder.FindClassesOfType(typeof(IDependencyRegistrar)).Select(t => (IDependencyRegistrar)Activator.CreateInstance(t)))
    registrar.Register(services);

var app = builder.Build();
EngineContext.Root = app.Services;
// Only these six tables are made here, each straight from its entity type, whereas nopCommerce
// creates its schema through its migrations; plug-in tables still come from the migrations Install
// runs.
using (var data = new NopDataConnection(connectionString))
{
    await data.CreateTableIfMissingAsync<Setting>();
    await data.CreateTableIfMissingAsync<Store>();
    await data.CreateTableIfMissingAsync<Language>();
    await data.CreateTableIfMissingAsync<LocaleStringResource>();
    await data.CreateTableIfMissingAsync<LocalizedProperty>();
    await data.CreateTableIfMissingAsync<GenericAttribute>();
    await StoreHost.Seed.RunAsync(data);
}

app.UseStaticFiles();
app.UseSession();
app.UseRouting();
startups.ForEach(s => s.Configure(app));
foreach (var provider in TypeFinder.FindClassesOfType(typeof(IRouteProvider)).Select(t => (IRouteProvider)Activator.CreateInstance(t)).OrderByDescending(p => p.Priority))
    provider.RegisterRoutes(app);
app.MapControllerRoute("areaRoute", "{area:exists}/{controller=Admin}/{action=Index}/{id?}");
app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");
app.Run();
