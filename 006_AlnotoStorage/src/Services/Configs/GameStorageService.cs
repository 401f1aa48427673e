/*
 * Stores and reads Game records only through the generic storage base, with no queries of its own.
 */
using LiteDB;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Services.Core;

namespace Alnoto.Storage.Services.Configs
{
    /// <summary>
    /// 游戏 数据库服务
    /// </summary>
    public class GameStorageService : StorageService<Game>, IGameStorageService
    {
        public GameStorageService(ILiteDatabase db) : base(db)
        {
        }
    }
}
