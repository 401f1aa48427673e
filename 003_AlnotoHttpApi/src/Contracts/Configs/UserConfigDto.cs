using System;
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Configs;

/// <summary>
/// 用户配置DTO
/// </summary>
public class UserConfigDto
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
    
    /// <summary>
    /// 创建时间
    /// </summary>
    [JsonProperty("created_at")]
    public DateTime CreationTime { get; set; }
    
    /// <summary>
    /// 最后修改时间
    /// </summary>
    [JsonProperty("updated_at")]
    public DateTime LastModificationTime { get; set; }
}
