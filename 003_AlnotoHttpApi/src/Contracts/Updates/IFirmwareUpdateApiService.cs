using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Core;

namespace Alnoto.HttpApi.Contracts.Updates
{
    /// <summary>
    /// 固件更新API服务接口
    /// </summary>
    public interface IFirmwareUpdateApiService
    {
        /// <summary>
        /// 根据产品信息获取最新固件版本信息
        /// </summary>
        /// <param name="productType">产品类型标识</param>
        /// <param name="brand">产品品牌</param>
        /// <param name="productName">产品名称</param>
        /// <returns>固件更新信息</returns>
        Task<ResultDto<FirmwareUpdateDto>> GetLatestVersionAsync(int productType, string brand, string productName);
    }
}
