/*
 * Stores and reads GamepadConfig records only through the generic storage base, with no queries of
 * its own.
 */
using LiteDB;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Services.Core;

namespace Alnoto.Storage.Services.Configs
{
    /// <summary>
    /// 配置 数据库服务
    /// </summary>
    public class GamepadConfigStorageService : StorageService<GamepadConfig>, IGamepadConfigStorageService
    {
        public GamepadConfigStorageService(ILiteDatabase db) : base(db)
        {
        }
    }
}
