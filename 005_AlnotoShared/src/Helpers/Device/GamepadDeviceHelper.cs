/*
 * Gamepad helpers. FindGamepadInfo returns the first entry in the supported gamepad list whose
 * Match accepts a vendor and product id, or null if none does. CreateGamepadDevice wraps such an
 * entry into a DeviceModel marked connected and not updatable. The nested gamepad model starts
 * empty, and the name, mode and image come from the info entry.
 */
using Alnoto.Shared.Data;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;

namespace Alnoto.Shared.Helpers.Device;

public class GamepadDeviceHelper
{
    public static DeviceModel CreateGamepadDevice(GamepadInfoModel gamepadInfoModel)
    {
        var gamepadDeviceModel = new GamepadDeviceModel();

        var deviceModel = new DeviceModel
        {
            DeviceType = DeviceType.Gamepad,
            DeviceName = gamepadInfoModel.DeviceName,
            DeviceMode = gamepadInfoModel.DeviceMode,
            CanUpdate = false,
            IsConnected = true,
            Image = gamepadInfoModel.Image,
            GamepadDevice = gamepadDeviceModel
        };

        return deviceModel;
    }

    /// <summary>
    /// 根据 VID/PID 查找匹配的手柄设备信息
    /// </summary>
    public static GamepadInfoModel? FindGamepadInfo(int vendorId, int productId)
    {
        return DeviceData.Gamepad.SupportedList.FirstOrDefault(i => i.Match(vendorId, productId));
    }
}
