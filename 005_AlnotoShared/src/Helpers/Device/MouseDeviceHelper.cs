/*
 * Mouse helpers, the counterpart of GamepadDeviceHelper. CreateMouseDevice wraps a supported mouse
 * entry into a DeviceModel marked connected and not updatable; its mouse model carries the entry
 * and the product id as device id, and the name, mode and image come from the entry.
 */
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
}
