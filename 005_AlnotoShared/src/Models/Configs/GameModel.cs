/*
 * Bindable game entry tied to a config through ConfigId, with a device name, a path, a display
 * name and a WPF image; mapped to and from the storage Game.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Shared.Models.Core;
using System.Windows.Media;

namespace Alnoto.Shared.Models.Configs;

public partial class GameModel : ObservableEntity
{
    [ObservableProperty]
    private Guid _configId;
    [ObservableProperty]
    private string? _deviceName;
    [ObservableProperty]
    private string? _path;
    [ObservableProperty]
    private string? _name;
    [ObservableProperty]
    private ImageSource? _image;
}
