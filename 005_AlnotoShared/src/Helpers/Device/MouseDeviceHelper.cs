/*
 * Mouse helpers, the counterpart of GamepadDeviceHelper. CreateMouseDevice wraps a supported mouse
 * entry into a DeviceModel marked connected and not updatable; its mouse model carries the entry
 * and the product id as device id, and the name, mode and image come from the entry.
 * GetDefaultMousePresetFunc gives the preset that gives a button back its own function.
 */
using Alnoto.Shared.Data;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Mouses;

namespace Alnoto.Shared.Helpers.Device;

public class MouseDeviceHelper
{
    public static DeviceModel CreateMouseDevice(MouseInfoModel mouseInfoModel)
    {
        var deviceModel = new DeviceModel
        {
            DeviceType = DeviceType.Mouse,
            DeviceName = mouseInfoModel.DeviceName,
            DeviceMode = mouseInfoModel.DeviceMode,
            CanUpdate = false,
            IsConnected = true,
            Image = mouseInfoModel.Image,
            MouseDevice = new MouseDeviceModel($"0x{mouseInfoModel.ProductId:X4}", mouseInfoModel)
        };

        return deviceModel;
    }

    /// <summary>
    /// The preset that gives a button back its own function (the Default entry of the preset list).
    /// </summary>
    public static MousePresetFuncModel GetDefaultMousePresetFunc()
    {
        return DeviceData.Mouse.PresetFuncList.First(item => item.MousePresetFuncType == MousePresetFuncType.Default);
    }
}
