/*
 * Keeps social network records in a repository and publishes an entity event after each change.
 * Each network's own settings are stored through the entity settings service. Settings are keyed
 * by the plugin's EntityType constant plus the network id, so settings saved for one id load back
 * only with that same id. The generic T can be any IEntitySettings type that has a parameterless
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nop.Core.Events;
using Nop.Data;
using ObneRia.Nop.EntitySettings.MarkerInterfaces;
using ObneRia.Nop.EntitySettings.Services.EntitySettings;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;
using ObneRia.Nop.Plugins.SocialFeed.Domain;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public class SocialNetworkService : ISocialNetworkService
    {
        private readonly IEntitySettingService _entitySettingService;
        private readonly IRepository<SocialNetwork> _socialNetworkRepository;
        private readonly IEventPublisher _eventPublisher;

        public SocialNetworkService(IRepository<SocialNetwork> socialNetworkRepository,
         IEntitySettingService entitySettingService,
         IEventPublisher eventPublisher)
        {
            this._socialNetworkRepository = socialNetworkRepository;
            this._entitySettingService = entitySettingService;
            this._eventPublisher = eventPublisher;
        }

        /// <summary>
        /// Only the null check happens here. socialNetworkId is passed through unchecked, unlike in
        /// the loader below, which rejects 0.
        /// </summary>
        public async Task AddOrUpdateEntitySettingsAsync<T>(T socialNetworkEntitySettings, int socialNetworkId) where T : IEntitySettings, new()
        {
            if (socialNetworkEntitySettings == null)
            {
                throw new ArgumentNullException("socialNetworkEntitySettings");
            }

            await this._entitySettingService.SaveSettingsAsync(socialNetworkEntitySettings, Plugin.EntityType, socialNetworkId);
        }

        public async Task<T> GetSocialNetworkSettingsAsync<T>(int socialNetworkId) where T : IEntitySettings, new()
        {
            // Zero throws ArgumentException rather than loading settings keyed to id 0.
            if (socialNetworkId == 0)
            {
                throw new ArgumentException("social network id should not be 0");
            }

            return await this._entitySettingService.LoadEntitySettingsAsync<T>(Plugin.EntityType, socialNetworkId);
        }

        /// <summary>
        /// Returns every network, with no filter or ordering.
        /// </summary>
        public async Task<IList<SocialNetwork>> GetAllSocialNetworksAsync()
        {
            return await this._socialNetworkRepository.Table.ToListAsync();
        }

        public async Task<SocialNetwork> GetSocialNetworkByIdAsync(int id)
        {
            return await this._socialNetworkRepository.GetByIdAsync(id);
        }

        public async Task DeleteAsync(SocialNetwork socialNetwork)
        {
            if (socialNetwork == null)
            {
                throw new ArgumentNullException("socialNetwork");
            }

            await this._socialNetworkRepository.DeleteAsync(socialNetwork);

            // Publishing follows the delete, so it never happens if the delete throws.
            await this._eventPublisher.EntityDeletedAsync(socialNetwork);
        }

        public async Task InsertAsync(SocialNetwork socialNetwork)
        {
            if (socialNetwork == null)
            {
                throw new ArgumentNullException("socialNetwork");
            }

            await this._socialNetworkRepository.InsertAsync(socialNetwork);

            //event notification
            await this._eventPublisher.EntityInsertedAsync(socialNetwork);
        }

        public async Task UpdateAsync(SocialNetwork socialNetwork)
        {
            if (socialNetwork == null)
            {
                throw new ArgumentNullException("socialNetwork");
            }

            await this._socialNetworkRepository.UpdateAsync(socialNetwork);

            //event notification
            await this._eventPublisher.EntityUpdatedAsync(socialNetwork);
        }
    }
}
