// Stand-in for the plug-in maker's ObneRia.Nop.EntitySettings library, written from its callers in
// the plug-in: settings that belong to one entity (a social network), kept one property a row in
// the EntitySetting table under "{settings type}.{property}" in lower case.
using System;
using System.Linq;
using System.Threading.Tasks;
using Nop.Core;
using Nop.Data;
using Nop.Services.Configuration;
using ObneRia.Nop.EntitySettings.Domain;
using ObneRia.Nop.EntitySettings.MarkerInterfaces;
using ObneRia.Nop.Framework.Domain.Enums;

namespace ObneRia.Nop.EntitySettings.MarkerInterfaces
{
    public interface IEntitySettings
    {
    }
}

namespace ObneRia.Nop.EntitySettings.Domain
{
    public class EntitySetting : BaseEntity
    {
        public EntityType EntityType { get; set; }
        public int EntityId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}

namespace ObneRia.Nop.EntitySettings.Services.EntitySettings
{
    public interface IEntitySettingService
    {
        Task<T> LoadEntitySettingsAsync<T>(EntityType entityType, int entityId) where T : IEntitySettings, new();
        Task SaveSettingsAsync<T>(T settings, EntityType entityType, int entityId) where T : IEntitySettings, new();
        Task SetSettingAsync<T>(string key, T value, EntityType entityType, int entityId, bool clearCache = true);
        Task DeleteSettingsAsync<T>(EntityType entityType, int entityId) where T : IEntitySettings, new();
    }

    public class EntitySettingService : IEntitySettingService
    {
        private readonly IRepository<EntitySetting> _repository;

        public EntitySettingService(IRepository<EntitySetting> repository) => _repository = repository;

        public async Task<T> LoadEntitySettingsAsync<T>(EntityType entityType, int entityId) where T : IEntitySettings, new()
        {
            var settings = new T();
            var rows = await _repository.Table.Where(s => s.EntityType == entityType && s.EntityId == entityId).ToListAsync();
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                var row = rows.FirstOrDefault(s => s.Key == SettingService.GetKey(typeof(T), property.Name));
                if (row != null)
                    property.SetValue(settings, CommonHelper.To(row.Value, property.PropertyType));
            }
            return settings;
        }

        public async Task SaveSettingsAsync<T>(T settings, EntityType entityType, int entityId) where T : IEntitySettings, new()
        {
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
                await SetSettingAsync(SettingService.GetKey(typeof(T), property.Name), property.GetValue(settings), entityType, entityId);
        }

        public async Task SetSettingAsync<T>(string key, T value, EntityType entityType, int entityId, bool clearCache = true)
        {
            key = key.ToLowerInvariant();
            var text = CommonHelper.ToInvariantString(value);
            var row = await QueryableExtensions.FirstOrDefaultAsync(_repository.Table,
                s => s.EntityType == entityType && s.EntityId == entityId && s.Key == key);
            if (row == null)
                await _repository.InsertAsync(new EntitySetting { EntityType = entityType, EntityId = entityId, Key = key, Value = text });
            else
            {
                row.Value = text;
                await _repository.UpdateAsync(row);
            }
        }

        public async Task DeleteSettingsAsync<T>(EntityType entityType, int entityId) where T : IEntitySettings, new()
        {
            var prefix = typeof(T).Name.ToLowerInvariant() + ".";
            foreach (var row in await _repository.Table.Where(s => s.EntityType == entityType && s.EntityId == entityId && s.Key.StartsWith(prefix)).ToListAsync())
                await _repository.DeleteAsync(row);
        }
    }
}

namespace ObneRia.Nop.EntitySettings.Services.Install
{
    public interface IEntitySettingsInstallerService
    {
        Task InstallEntitySettingsForEntityAsync(EntityType entityType);
        Task UnInstallEntitySettingsForEntityAsync(EntityType entityType);
    }

    public class EntitySettingsInstallerService : IEntitySettingsInstallerService
    {
        private readonly IRepository<EntitySetting> _repository;
        private readonly NopDataConnection _dataConnection;

        public EntitySettingsInstallerService(IRepository<EntitySetting> repository, NopDataConnection dataConnection)
        {
            _repository = repository;
            _dataConnection = dataConnection;
        }

        public Task InstallEntitySettingsForEntityAsync(EntityType entityType) => _dataConnection.CreateTableIfMissingAsync<EntitySetting>();

        public async Task UnInstallEntitySettingsForEntityAsync(EntityType entityType)
        {
            foreach (var row in await _repository.Table.Where(s => s.EntityType == entityType).ToListAsync())
                await _repository.DeleteAsync(row);
        }
    }
}
