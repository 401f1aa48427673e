/*
 * The kind of a connected device.
 */
namespace Alnoto.Shared.Models.Devices;

public enum DeviceType
{
    Gamepad,
    Keyboard,
    /// <summary>
    /// Steam 虚拟手柄
    /// </summary>
    SteamVirtualGamepad,
    Mouse
}
