/*
 * Registers this extension's object mappings and services through two overrides of the base
 * registrar. The mapping hook pairs the settings and per-network domain objects, plus the
 * LinqToTwitter Status and User types, with their admin or public models. The service hook binds
 * each interface to one implementation, so controllers and view components receive these by
 * interface. Status is configured twice: the second time directly on the shared AutoMapper
 * configuration, so that its nested user can be filled.
 */
using Microsoft.Extensions.DependencyInjection;
using ObneRia.Nop.Framework.AutoMapper;
using ObneRia.Nop.Framework.DependancyRegistrar;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Factories;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Helpers;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Helpers;
using ObneRia.Nop.Plugins.SocialFeed.ModelBuilders;
using ObneRia.Nop.Plugins.SocialFeed.ModelMapping;
using ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter;
using ObneRia.Nop.Plugins.SocialFeed.Services;
using LinqToTwitter;

namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure
{
    public class DependancyRegister : BaseDependancyRegistrarnorveRia
    {
        protected override void CreateModelMappings()
        {
            // Each call pairs a source type with the model it becomes; Twitter, Instagram and
            // Facebook here are the network settings types from Domain.SocialNetworkSettings.
            base.CreateMvcModelMap<Domain.SocialFeedSettings, SocialFeedSettingsModel>();
            base.CreateMvcModelMap<Domain.SocialNetworkSettings.Facebook, FacebookModel>();
            base.CreateMvcModelMap<Twitter, Areas.Admin.Models.SocialNetworkSettings.TwitterModel>();
            base.CreateMvcModelMap<Instagram, InstagramModel>();
            base.CreateMvcModelMap<Status, StatusModel>();
            base.CreateMvcModelMap<User, UserModel>();

            // This Status map is built straight on the shared configuration expression to add one
            // member rule: UserModel is produced by calling ToModel on the status's User.
            AutoMapperConfigurationnorveRia
                .MapperConfigurationExpression
                .CreateMap<Status, StatusModel>()
                .IgnoreAllNonExisting()
                .ForMember(x => x.UserModel, y => y.MapFrom(src => src.User.ToModel()));
        }

        protected override void RegisterPluginServices(IServiceCollection services)
        {
            // Transient lifetime gives a new instance on every resolution, so none of these
            // services share in-memory state between requests or between consumers within one
            // request.
            services.AddTransient<ISocialNetworkService, SocialNetworkService>();
            services.AddTransient<ISocialFeedModelFactory, SocialFeedModelFactory>();
            services.AddTransient<ISocialNetworkEntitySettingsHelper, SocialNetworkEntitySettingsHelper>();
            services.AddTransient<ISocialFeedService, SocialFeedService>();
            services.AddTransient<ITwitterService, TwitterService>();
            services.AddTransient<IInstagramService, InstagramService>();
            services.AddTransient<IFacebookService, FacebookService>();
            services.AddTransient<IWebConfigHelper, WebConfigHelper>();
            services.AddTransient<IFacebookModelBuilder, FacebookModelBuilder>();
            services.AddTransient<IInstagramModelBuilder, InstagramModelBuilder>();
            services.AddTransient<ITwitterModelBuilder, TwitterModelBuilder>();
            services.AddTransient<ISocialMediaModelBuilder, SocialMediaModelBuilder>();
            services.AddTransient<ISocialFeedModelBuilder, SocialFeedModelBuilder>();
        }
    }
}
