using System;
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Configs;

/// <summary>
/// 设备配置DTO
/// </summary>
public class DeviceConfigDto
{
    /// <summary>
    /// 设备ID
    /// </summary>
    [JsonProperty("device_config_uuid")]
    public Guid DeviceId { get; set; }
    
    /// <summary>
    /// 配置ID
    /// </summary>
    [JsonProperty("config_uuid")]
    public Guid ConfigId { get; set; }
    
    /// <summary>
    /// 设备名称
    /// </summary>
    [JsonProperty("device_uuid")]
    public string DeviceName { get; set; } = null!;
    
    /// <summary>
    /// 配置数据
    /// </summary>
    [JsonProperty("config_data")]
    public string ConfigData { get; set; } = null!;
}
