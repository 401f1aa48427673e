using System;
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Configs;

/// <summary>
/// 移除用户配置输入
/// </summary>
public class RemoveUserConfigInput
{
    /// <summary>
    /// 配置ID
    /// </summary>
    [JsonProperty("config_uuid")]
    public Guid UserConfigId { get; set; }
}
