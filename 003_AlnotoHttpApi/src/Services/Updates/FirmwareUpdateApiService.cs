/*
 * Looks up the newest firmware for one product by sending its brand, name and type to the firmware
 * service, and returns the parsed envelope with the product and firmware details.
 */
using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Core;
using Alnoto.HttpApi.Contracts.Updates;
using RestSharp;

namespace Alnoto.HttpApi.Services.Updates
{
    /// <summary>
    /// 固件更新API服务实现
    /// </summary>
    public class FirmwareUpdateApiService : IFirmwareUpdateApiService
    {
        private protected readonly IRestClient RestClient;

        public FirmwareUpdateApiService(IRestClient restClient)
        {
            RestClient = restClient;
        }

        /// <summary>
        /// 根据产品信息获取最新固件版本信息
        /// </summary>
        /// <param name="productType">产品类型标识</param>
        /// <param name="brand">产品品牌</param>
        /// <param name="productName">产品名称</param>
        /// <returns>固件更新信息</returns>
        public async Task<ResultDto<FirmwareUpdateDto>> GetLatestVersionAsync(int productType, string brand, string productName)
        {
            // On a GET these parameters go into the query string, e.g. type 3, brand "A" and name
            // "B" give /firmware/by-product-info?brand=A&product_name=B&product_type=3.
            var request = new RestRequest("/firmware/by-product-info", Method.Get)
                .AddParameter("brand", brand)
                .AddParameter("product_name", productName)
                .AddParameter("product_type", productType);
            
            var response = await RestClient.ExecuteAsync<ResultDto<FirmwareUpdateDto>>(request);
            // Null when the request fails or the body cannot be deserialized, so callers check
            // before reading Code.
            return response.Data;
        }
    }
}
