/*
 * Login request body: username, password and the numeric source; the summary on Username calls it
 * an account, but the JSON key sent is username.
 */
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

public class LoginUserInput
{
    /// <summary>
    /// 账号
    /// </summary>
    [JsonProperty("username")]
    public string Username { get; set; } = null!;
    
    /// <summary>
    /// 密码
    /// </summary>
    [JsonProperty("password")]
    public string Password { get; set; } = null!;

    /// <summary>
    /// 请求来源 1=app,2=website
    /// </summary>
    [JsonProperty("source")]
    public int Source { get; set; }
}
