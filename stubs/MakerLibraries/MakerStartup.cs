// Stand-in start-up of the plug-in maker's libraries: registers their services and lets views be
// found in a plug-in's folder (theme views, then area views).
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Infrastructure;
using ObneRia.Nop.EntitySettings.Services.EntitySettings;
using ObneRia.Nop.EntitySettings.Services.Install;
using ObneRia.Nop.Framework.Theme;
using ObneRia.Nop.Mappings.Services;

namespace ObneRia.Nop.Framework
{
    public class MakerLibrariesStartup : INopStartup
    {
        public int Order => 1000;

        public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
        {
            services.AddScoped<IInstallHelper, InstallHelper>();
            services.AddScoped<IEntitySettingService, EntitySettingService>();
            services.AddScoped<IEntitySettingsInstallerService, EntitySettingsInstallerService>();
            services.AddScoped<EntityWidgetMappingService>();
            services.AddScoped<IEntityWidgetMappingService>(provider => provider.GetRequiredService<EntityWidgetMappingService>());
            services.AddScoped<IMappingInstallerService>(provider => provider.GetRequiredService<EntityWidgetMappingService>());
            services.Configure<RazorViewEngineOptions>(options => options.ViewLocationExpanders.Add(new PluginViewLocationExpander()));
        }

        public void Configure(IApplicationBuilder application)
        {
        }
    }

    public class PluginViewLocationExpander : IViewLocationExpander
    {
        public void PopulateValues(ViewLocationExpanderContext context)
        {
        }

        public IEnumerable<string> ExpandViewLocations(ViewLocationExpanderContext context, IEnumerable<string> viewLocations)
        {
            var pluginLocations = new[]
            {
                $"/Plugins/{{3}}/Themes/{ThemeHelper.ThemeName}/Views/{{1}}/{{0}}.cshtml",
                $"/Plugins/{{3}}/Themes/{ThemeHelper.ThemeName}/Views/Shared/{{0}}.cshtml",
                "/Plugins/{3}/Areas/{2}/Views/{1}/{0}.cshtml",
                "/Plugins/{3}/Areas/{2}/Views/Shared/{0}.cshtml"
            };
            var pluginsDirectory = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Plugins");
            var folders = System.IO.Directory.Exists(pluginsDirectory)
                ? System.IO.Directory.GetDirectories(pluginsDirectory).Select(System.IO.Path.GetFileName) : Enumerable.Empty<string>();
            return folders.SelectMany(folder => pluginLocations.Select(location => location.Replace("{3}", folder))).Concat(viewLocations);
        }
    }
}
