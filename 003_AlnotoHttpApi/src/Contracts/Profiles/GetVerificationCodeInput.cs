/*
 * Request body for sending a verification code: the account to receive it and the numeric request
 * source.
 */
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

public class GetVerificationCodeInput
{
    /// <summary>
    /// 账号
    /// </summary>
    [JsonProperty("account")]
    public string Account { get; set; } = null!;
    
    /// <summary>
    /// 请求来源 1=app,2=website
    /// </summary>
    [JsonProperty("source")]
    public int Source { get; set; }
}
