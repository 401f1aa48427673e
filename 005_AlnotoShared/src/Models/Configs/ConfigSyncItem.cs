/*
 * Row model for one config id after the local and cloud lists are merged. Each side records
 * whether it exists and its modification time, and Status holds the comparison result set by the
 * caller. The two read-only text properties turn Status and ConfigKind into Chinese display
 * labels, with an unknown label for any unlisted enum value.
 */
using Alnoto.Storage.Contracts.Configs;

namespace Alnoto.Shared.Models.Configs;

/// <summary>本地与云端配置按 Id 合并后的同步状态行。</summary>
public class ConfigSyncItem
{
    public Guid ConfigId { get; set; }
    public string? ConfigName { get; set; }
    public ConfigKind ConfigKind { get; set; }
    public string? DeviceModel { get; set; }
    public bool HasLocal { get; set; }
    public DateTime? LocalModificationTime { get; set; }
    public bool HasCloud { get; set; }
    public DateTime? CloudModificationTime { get; set; }
    public ConfigSyncStatus Status { get; set; }

    public string StatusText => Status switch
    {
        ConfigSyncStatus.LocalOnly => "仅本地",
        ConfigSyncStatus.CloudOnly => "仅云端",
        ConfigSyncStatus.Both => "已同步",
        ConfigSyncStatus.LocalNewer => "本地较新",
        ConfigSyncStatus.CloudNewer => "云端较新",
        _ => "未知"
    };

    public string ConfigKindText => ConfigKind switch
    {
        ConfigKind.Gamepad => "手柄",
        ConfigKind.Keyboard => "键盘",
        ConfigKind.Mouse => "鼠标",
        _ => "未知"
    };
}
