/*
 * Mouse buttons, the preset functions a button can take, and the kind of action a button is bound
 * to. MouseKeyType numbers the physical buttons as the XVI protocol does (left 1 … backward 4,
 * forward 5); the PhysicsN names are aliases of the same buttons.
 */
namespace Alnoto.Shared.Models.Mouses;

public enum MouseKeyType
{
    Left = 1,
    Right = 2,
    Middle = 3,
    Backward = 4,
    Forward = 5,
    /// <summary>
    /// 第六个物理键
    /// </summary>
    Physics6 = 6,
    Physics1 = Left,
    Physics2 = Right,
    Physics3 = Middle,
    Physics4 = Backward,
    Physics5 = Forward
}

public enum MousePresetFuncType
{
    Left,
    Right,
    Middle,
    Forward,
    Backward,
    PlayStop,
    VolumeMinus,
    VolumePlus,
    Mute,
    Player,
    Previous,
    Next,
    Mail,
    Calculator,
    Default,
    Firepower,
    TripleTap,
    None,
    OpenFile,
    OpenLink,
    Text,
    DpiPlus,
    DpiMinus,
    DpiLoop,
    DpiDisable
}

/// <summary>
/// 按键绑定的动作类型（配置中存为 int）
/// </summary>
public enum MouseActionType
{
    /// <summary>
    /// 未绑定
    /// </summary>
    None,
    /// <summary>
    /// A preset function of DeviceData.Mouse.PresetFuncList (button, media command or DPI key); Data holds its Id.
    /// </summary>
    PresetFunc,
    /// <summary>
    /// A stored macro; Data holds the Macro's Id.
    /// </summary>
    Macro,
    /// <summary>
    /// A stored text snippet typed on press; Data holds the MouseText's Id.
    /// </summary>
    Text,
    /// <summary>
    /// A file opened on press; Data holds its path.
    /// </summary>
    OpenFile,
    /// <summary>
    /// A link opened on press; Data holds the address.
    /// </summary>
    OpenLink
}
