/*
 * Stores and reads MouseConfig records only through the generic storage base, with no queries of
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
    public class MouseConfigStorageService : StorageService<MouseConfig>, IMouseConfigStorageService
    {
        public MouseConfigStorageService(ILiteDatabase db) : base(db)
        {
        }
    }
}
