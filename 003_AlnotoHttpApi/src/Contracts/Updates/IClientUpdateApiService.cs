/*
 * Contract for the app update check and a reachability test that reports a boolean instead of
 * throwing.
 */
using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Core;

namespace Alnoto.HttpApi.Contracts.Updates;

public interface IClientUpdateApiService
{
    /// <summary>
    /// 获取最新一个版本的应用安装包
    /// </summary>
    /// <returns></returns>
    Task<ResultDto<PackageInfoDto>> GetLatestVersionAsync();
    
    /// <summary>
    /// 检查网络连接状态
    /// </summary>
    /// <returns>网络是否可用</returns>
    Task<bool> CheckNetworkAvailableAsync();
}
