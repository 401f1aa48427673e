/*
 * Per-button function, turbo mode and sensitivity curve of a gamepad setting; the view models
 * store each as an int in the config. Where two files name one value twice, the second name is an
 * alias of the first.
 */
namespace Alnoto.Shared.Models.Gamepads;

/// <summary>
/// 按键功能类型
/// </summary>
public enum GamepadFuncType
{
    /// <summary>
    /// 无功能：按键发送其映射键
    /// </summary>
    None,
    Disabled = None,
    Macro,
    Mapping,
    /// <summary>
    /// 功能键：按键发送 0
    /// </summary>
    Function
}

/// <summary>
/// 连发类型
/// </summary>
public enum GamepadTurboType
{
    Disabled,
    Manual,
    Auto,
    Automatic = Auto
}

/// <summary>
/// 灵敏度曲线类型
/// </summary>
public enum GamepadSensitivityType
{
    Default
}
