/*
 * Asks the update service for the newest app package and reuses that same request as a
 * reachability probe. Both methods send a GET to /software/latest through the injected client,
 * which holds the base address and any default headers.
 */
using System;
using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Core;
using Alnoto.HttpApi.Contracts.Updates;
using RestSharp;

namespace Alnoto.HttpApi.Services.Updates;

public class ClientUpdateApiService : IClientUpdateApiService
{
    private protected readonly IRestClient RestClient;

    public ClientUpdateApiService(
        IRestClient restClient)
    {
        RestClient = restClient;
    }

    public async Task<ResultDto<PackageInfoDto>> GetLatestVersionAsync()
    {
        var request = new RestRequest("/software/latest", Method.Get);
        var response = await RestClient.ExecuteAsync<ResultDto<PackageInfoDto>>(request);
        return response.Data;
    }
    
    /// <summary>
    /// 检查网络连接状态
    /// </summary>
    /// <returns>网络是否可用</returns>
    public async Task<bool> CheckNetworkAvailableAsync()
    {
        var request = new RestRequest("/software/latest", Method.Get);
        var response = await RestClient.ExecuteAsync<ResultDto<PackageInfoDto>>(request);
        // True only when the transport completed and the status is 2xx; an unreachable host or a
        // server error gives false rather than an exception.
        return response.ResponseStatus != ResponseStatus.Error && response.IsSuccessStatusCode;
    }
}
