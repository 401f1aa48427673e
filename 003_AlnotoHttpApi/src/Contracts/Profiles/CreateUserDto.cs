using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

/// <summary>
/// 创建用户响应数据
/// </summary>
public class CreateUserDto
{
    /// <summary>
    /// 错误码
    /// </summary>
    [JsonProperty("code")]
    public int Code { get; set; }
    
    /// <summary>
    /// 描述
    /// </summary>
    [JsonProperty("msg")]
    public string Message { get; set; } = null!;
}
