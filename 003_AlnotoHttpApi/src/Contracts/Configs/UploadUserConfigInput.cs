using System;
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Configs;

/// <summary>
/// 上传用户配置输入
/// </summary>
public class UploadUserConfigInput
{
    /// <summary>
    /// 配置ID
    /// </summary>
    [JsonProperty("config_uuid")]
    public Guid ConfigId { get; set; }
    
    /// <summary>
    /// 配置名称
    /// </summary>
    [JsonProperty("config_name")]
    public string ConfigName { get; set; } = null!;
    
    /// <summary>
    /// 配置类型
    /// </summary>
    [JsonProperty("config_type")]
    public int ConfigType { get; set; }
    
    /// <summary>
    /// 配置设备
    /// </summary>
    [JsonProperty("config_device")]
    public string ConfigDevice { get; set; } = null!;
}
