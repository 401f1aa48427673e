/*
 * Reads configs of one kind for one device model, skipping soft-deleted ones. All other storage
 * operations come from the generic base.
 */
using LiteDB;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Services.Core;
using System.Collections.Generic;

namespace Alnoto.Storage.Services.Configs
{
    /// <summary>
    /// 配置 数据库服务
    /// </summary>
    public class ConfigStorageService : StorageService<Config>, IConfigStorageService
    {
        public ConfigStorageService(ILiteDatabase db) : base(db)
        {
        }

        public IEnumerable<Config> GetConfigs(ConfigKind configKind, string deviceModel)
        {
            // The sequence is returned as the collection gives it, not copied into a list; a kind
            // or model that matches nothing gives an empty sequence.
            return Collection.Find(item => item.ConfigKind == configKind && item.DeviceModel == deviceModel && item.IsDeleted == false);
        }
    }
}
