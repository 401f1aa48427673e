using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

/// <summary>
/// 验证码响应数据
/// </summary>
public class VerificationCodeDto
{
    /// <summary>
    /// avp记录Id
    /// </summary>
    [JsonProperty("record_id")]
    public string RecordId { get; set; } = null!;
    
    /// <summary>
    /// 账号
    /// </summary>
    [JsonProperty("account")]
    public string Account { get; set; } = null!;
    
    /// <summary>
    /// 一次性验证码验证成功返回token
    /// </summary>
    [JsonProperty("type")]
    public string Type { get; set; } = null!;
}
