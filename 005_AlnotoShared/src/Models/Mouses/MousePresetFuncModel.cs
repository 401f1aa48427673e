/*
 * Describes one preset button function: its position, identifier, function type, optional key
 * type, optional label and code string, all observable for binding.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Shared.Models.Core;

namespace Alnoto.Shared.Models.Mouses;

public partial class MousePresetFuncModel : ObservableObject
{
    [ObservableProperty] private int _id;

    [ObservableProperty] private int _index;

    [ObservableProperty] private MousePresetFuncType _mousePresetFuncType;

    [ObservableProperty] private MouseKeyType? _mouseKeyType;

    [ObservableProperty] private string? _label;

    [ObservableProperty] private string _code = string.Empty;

    public MousePresetFuncModel()
    {
    }

    /// <summary>
    /// Parameters take index before id; Label is never set here and stays null, as does the key
    /// type when omitted.
    /// </summary>
    public MousePresetFuncModel(int index, int id, string code, MousePresetFuncType mousePresetFuncType,
        MouseKeyType? mouseKeyType = null)
    {
        _index = index;
        _id = id;
        _code = code;
        _mousePresetFuncType = mousePresetFuncType;
        _mouseKeyType = mouseKeyType;
    }
}
