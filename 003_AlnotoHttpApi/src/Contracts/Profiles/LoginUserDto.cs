/*
 * Login result holding the bearer token string and the user's nickname.
 */
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

public class LoginUserDto
{
    /// <summary>
    /// token
    /// </summary>
    [JsonProperty("token")]
    public string Token { get; set; } = null!;
    
    /// <summary>
    /// 昵称
    /// </summary>
    [JsonProperty("nickname")]
    public string Nickname { get; set; } = null!;
}
