/*
 * Result of checking a verification code: the account the code was checked for and the server's
 * message.
 */
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

public class CheckVerificationCodeDto
{
    /// <summary>
    /// 账号
    /// </summary>
    [JsonProperty("account")]
    public string Account { get; set; } = null!;
    
    /// <summary>
    /// 描述
    /// </summary>
    [JsonProperty("message")]
    public string Message { get; set; } = null!;
}
