/*
 * Joins the store platform's startup, which runs such classes in ascending Order, at 2001, but both hooks
 * are empty, so it adds no services or middleware.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Infrastructure;

namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure
{
    public class NopStartup : INopStartup
    {
        public int Order => 2001;

        public void Configure(IApplicationBuilder application)
        {
        }

        public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
        {
        }
    }
}
