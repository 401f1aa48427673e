using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Profiles;

/// <summary>
/// 创建反馈请求
/// </summary>
public class CreateFeedbackInput
{
    /// <summary>
    /// 反馈类型 (1建议 2问题 3投诉)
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
}
