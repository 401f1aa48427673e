/*
 * Adds a kind-and-model listing of stored Config records on top of the generic storage operations.
 */
using System.Collections.Generic;
using Alnoto.Storage.Domain.Configs;

namespace Alnoto.Storage.Contracts.Configs
{
    /// <summary>
    /// GetConfigs narrows stored records by ConfigKind and device model string, and all other
    /// operations come from the generic base.
    /// </summary>
    public interface IConfigStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Configs.Config>
    {
        /// <summary>
        /// 获取指定类型、指定设备型号的配置文件列表
        /// </summary>
        /// <param name="profileKind">配置类型</param>
        /// <param name="deviceModel">设备型号</param>
        /// <returns>配置文件列表</returns>
        System.Collections.Generic.IEnumerable<Alnoto.Storage.Domain.Configs.Config> GetConfigs(Alnoto.Storage.Contracts.Configs.ConfigKind profileKind, string deviceModel);
    }
}
