/*
 * Stores, lists and removes a user's saved configurations and per-device configurations on the
 * server. Uploads post the input as JSON, listing is a GET, and the device list can be narrowed by
 * query parameters. Every method returns RestSharp's deserialized envelope directly, which is null
 * on a failed or unparsable response, so callers check it before reading Code or Data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Configs;
using Alnoto.HttpApi.Contracts.Core;
using RestSharp;

namespace Alnoto.HttpApi.Services.Configs;

public class ConfigApiService : IConfigApiService
{
    private protected readonly IRestClient RestClient;

    public ConfigApiService(
        IRestClient restClient)
    {
        RestClient = restClient;
    }

    public async Task<ResultDto<UserConfigDto>> UploadUserConfigAsync(UploadUserConfigInput input)
    {
        var request = new RestRequest("/user-custom-configs", Method.Post)
            .AddJsonBody(input);
        
        var response = await RestClient.ExecuteAsync<ResultDto<UserConfigDto>>(request);
        return response.Data;
    }
    
    /// <summary>
    /// No filter or paging parameters are sent.
    /// </summary>
    public async Task<ResultDto<List<UserConfigDto>>> GetUserConfigsAsync()
    {
        var request = new RestRequest("/user-custom-configs", Method.Get);
        var response = await RestClient.ExecuteAsync<ResultDto<List<UserConfigDto>>>(request);
        return response.Data;
    }
    
    public async Task<ResultDto<object>> RemoveUserConfigAsync(RemoveUserConfigInput input)
    {
        // The DELETE carries a JSON body holding only config_uuid.
        var request = new RestRequest("user-config/delete", Method.Delete)
            .AddJsonBody(input);
        var response = await RestClient.ExecuteAsync<ResultDto<object>>(request);
        return response.Data;
    }

    public async Task<ResultDto<DeviceConfigDto>> UploadDeviceConfigAsync(UploadDeviceConfigInput input)
    {
        var request = new RestRequest("/device-custom-configs", Method.Post)
            .AddJsonBody(input);
        
        var response = await RestClient.ExecuteAsync<ResultDto<DeviceConfigDto>>(request);
        return response.Data;
    }
    
    /// <summary>
    /// 获取设备配置列表
    /// </summary>
    /// <param name="configUuid">配置UUID（可选）</param>
    /// <param name="deviceUuid">设备UUID（可选）</param>
    /// <returns>设备配置列表</returns>
    public async Task<ResultDto<List<DeviceConfigDto>>> GetDeviceConfigsAsync(Guid? configUuid = null, string deviceUuid = null)
    {
        var request = new RestRequest("/device-custom-configs", Method.Get);
        
        // 添加查询参数
        if (configUuid.HasValue && configUuid.Value != Guid.Empty)
        {
            // Sent only for a real id: null or Guid.Empty leaves config_uuid out of the request.
            request.AddQueryParameter("config_uuid", configUuid.Value.ToString());
        }
        
        if (!string.IsNullOrEmpty(deviceUuid))
        {
            // A null or empty device id likewise adds nothing; with both filters absent the
            // request is a bare GET /device-custom-configs.
            request.AddQueryParameter("device_uuid", deviceUuid);
        }
        
        var response = await RestClient.ExecuteAsync<ResultDto<List<DeviceConfigDto>>>(request);

        return response.Data;
    }

    public async Task<ResultDto<object>> RemoveDeviceConfigAsync(RemoveDeviceConfigInput input)
    {
        // Device removal goes out as a PUT to the delete path, with device_config_uuid in the JSON
        // body.
        var request = new RestRequest("device-config/delete", Method.Put)
            .AddJsonBody(input);
        var response = await RestClient.ExecuteAsync<ResultDto<object>>(request);
        return response.Data;
    }
}
