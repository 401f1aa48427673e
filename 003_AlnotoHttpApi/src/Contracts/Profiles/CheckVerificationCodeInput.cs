/*
 * Request body for checking a code: the account, the record id and code from an earlier send, and
 * the numeric source. RecordId and Captcha may be left null.
 */
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

public class CheckVerificationCodeInput
{
    /// <summary>
    /// 账号
    /// </summary>
    [JsonProperty("account")]
    public string Account { get; set; } = null!;
    
    /// <summary>
    /// 验证码记录ID，发送验证码时返回的record_id
    /// </summary>
    [JsonProperty("record_id")]
    public string? RecordId { get; set; }
    
    /// <summary>
    /// 验证码
    /// </summary>
    [JsonProperty("captcha")]
    public string? Captcha { get; set; }
    
    /// <summary>
    /// 请求来源 1=app,2=website
    /// </summary>
    [JsonProperty("source")]
    public int Source { get; set; }
}
