using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

/// <summary>
/// 创建用户请求
/// </summary>
public class CreateUserInput
{
    /// <summary>
    /// 用户名
    /// </summary>
    [JsonProperty("username")]
    public string Username { get; set; } = null!;
    
    /// <summary>
    /// 密码
    /// </summary>
    [JsonProperty("password")]
    public string Password { get; set; } = null!;
    
    /// <summary>
    /// 用户类型
    /// </summary>
    [JsonProperty("type")]
    public int Type { get; set; }
}
