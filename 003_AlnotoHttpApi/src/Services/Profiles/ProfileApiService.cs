/*
 * Wraps the account endpoints: sending and checking verification codes, registering, logging in,
 * reading user info and sending feedback. Each call builds a request, posts any input as JSON and
 * returns the code/msg/data envelope. The four calls that take account input go through
 * ParseResponse, so a rejected request still yields the server's error envelope (or null when the
 * answer holds none). The header set by
 * AddToken rides on every later request through this client until RemoveToken.
 */
using System;
using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Core;
using Alnoto.HttpApi.Contracts.Profiles;
using Newtonsoft.Json;
using RestSharp;

namespace Alnoto.HttpApi.Services.Profiles;

public class ProfileApiService : IProfileApiService
{
    private protected readonly IRestClient RestClient;

    public ProfileApiService(
        IRestClient restClient)
    {
        RestClient = restClient;
    }

    /// <summary>
    /// 统一处理RestSharp响应，解析Content中的JSON数据
    /// </summary>
    private static ResultDto<T> ParseResponse<T>(RestResponse<ResultDto<T>> response)
    {
        // A 2xx status uses the envelope RestSharp already deserialized.
        if (response.IsSuccessStatusCode)
        {
            return response.Data;
        }

        // A failure with no body, such as an unreachable host, yields null, so callers must check
        // for null before reading Code.
        if (string.IsNullOrEmpty(response.Content))
        {
            return null;
        }

        // An error status with a body is parsed from the raw text; a body that is not the JSON
        // envelope, such as a gateway's error page, yields null like a failure with no body.
        try
        {
            return JsonConvert.DeserializeObject<ResultDto<T>>(response.Content);
        }
        catch (JsonException)
        {
            return null;
        }
    }
        
    public async Task<ResultDto<VerificationCodeDto>> GetVerificationCodeAsync(GetVerificationCodeInput input)
    {
        var request = new RestRequest("users/send-code", Method.Post)
            .AddJsonBody(input);
        var response = await RestClient.ExecuteAsync<ResultDto<VerificationCodeDto>>(request);
        return ParseResponse(response);
    }
        
    public async Task<ResultDto<CheckVerificationCodeDto>> CheckVerificationCodeAsync(CheckVerificationCodeInput input)
    {
        var request = new RestRequest("users/check-code", Method.Post)
            .AddJsonBody(input);
        var response = await RestClient.ExecuteAsync<ResultDto<CheckVerificationCodeDto>>(request);
        return ParseResponse(response);
    }
        
    public async Task<ResultDto<string>> CreateUserAsync(CreateUserInput input)
    {
        var request = new RestRequest("users/register", Method.Post)
            .AddJsonBody(input);
        var response = await RestClient.ExecuteAsync<ResultDto<string>>(request);
        return ParseResponse(response);
    }
        
    public async Task<ResultDto<LoginUserDto>> LoginUserAsync(LoginUserInput input)
    {
        var request = new RestRequest("users/login", Method.Post)
            .AddJsonBody(input);
        var response = await RestClient.ExecuteAsync<ResultDto<LoginUserDto>>(request);
        return ParseResponse(response);
    }
        
    public async Task<ResultDto<UserInfoDto>> GetUserInfoAsync()
    {
        var request = new RestRequest("/user/info", Method.Get);
        var response = await RestClient.ExecuteAsync<ResultDto<UserInfoDto>>(request);
        // Returns Data directly, without the ParseResponse fallback for error bodies.
        return response.Data;
    }
        
    public async Task<ResultDto<CreateFeedbackDto>> CreateFeedbackAsync(CreateFeedbackInput input)
    {
        var request = new RestRequest("feedbacks", Method.Post)
            .AddJsonBody(input);
        var response = await RestClient.ExecuteAsync<ResultDto<CreateFeedbackDto>>(request);
        return response.Data;
    }

    public void AddToken(string token)
    {
        // Stored as a client default, so every later request through this instance carries it;
        // token "abc" is sent as "Bearer abc". A token set before is replaced, not sent beside it.
        RemoveToken();
        RestClient.AddDefaultHeader("Authorization", "Bearer " + token);
    }

    public void RemoveToken()
    {
        // Drops the default header by name and type, so later requests go out without
        // Authorization.
        RestClient.DefaultParameters.RemoveParameter("Authorization", ParameterType.HttpHeader);
    }
}
