using System;
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Configs;

/// <summary>
/// 移除设备配置输入
/// </summary>
public class RemoveDeviceConfigInput
{
    /// <summary>
    /// 设备配置ID
    /// </summary>
    [JsonProperty("device_config_uuid")]
    public Guid DeviceConfigId { get; set; }
}
