using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

/// <summary>
/// 创建反馈响应数据
/// </summary>
public class CreateFeedbackDto
{
    /// <summary>
    /// 反馈ID
    /// </summary>
    [JsonProperty("feedback_id")]
    public int FeedbackId { get; set; }
    
    /// <summary>
    /// 反馈类型
    /// </summary>
    [JsonProperty("feedback_type")]
    public int FeedbackType { get; set; }
    
    /// <summary>
    /// 反馈标题
    /// </summary>
    [JsonProperty("feedback_subject")]
    public string FeedbackSubject { get; set; } = null!;
    
    /// <summary>
    /// 反馈内容
    /// </summary>
    [JsonProperty("feedback_content")]
    public string FeedbackContent { get; set; } = null!;
    
    /// <summary>
    /// 反馈状态
    /// </summary>
    [JsonProperty("status")]
    public int Status { get; set; }
}
