/*
 * Current user's profile as returned by the user info call: username, nickname and the numeric
 * source recorded for the account.
 */
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

public class UserInfoDto
{
    /// <summary>
    /// 账号
    /// </summary>
    [JsonProperty("username")]
    public string Username { get; set; } = null!;
    
    /// <summary>
    /// 昵称
    /// </summary>
    [JsonProperty("nickname")]
    public string Nickname { get; set; } = null!;
    
    /// <summary>
    /// 请求来源 1=app,2=website
    /// </summary>
    [JsonProperty("source")]
    public int Source { get; set; }
}
