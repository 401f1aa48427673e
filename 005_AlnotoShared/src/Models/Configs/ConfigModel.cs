/*
 * Bindable config record with a name, a device model, a kind defaulting to gamepad, default and
 * selected flags, and a game count; it is mapped to and from the storage Config.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Shared.Models.Core;
using Alnoto.Storage.Contracts.Configs;

namespace Alnoto.Shared.Models.Configs;

public partial class ConfigModel : ObservableEntity
{
    [ObservableProperty]
    private string? _configName;
    [ObservableProperty]
    private string? _deviceModel;
    [ObservableProperty]
    private ConfigKind _configKind = ConfigKind.Gamepad;
    [ObservableProperty]
    private bool _isDefault;
    [ObservableProperty]
    private bool _isSelected;
    [ObservableProperty]
    private int _gameCount;
}
