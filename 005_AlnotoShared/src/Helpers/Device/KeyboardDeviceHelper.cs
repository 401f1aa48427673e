/*
 * Keyboard helpers. FindKeyboardInfo picks the first supported keyboard entry whose Match accepts
 * a vendor and product id. CreateKeyboardDevice wraps that entry into a connected DeviceModel
 * whose keyboard part is built from the same entry. ConvertKeymapList and ParseKeyCombination
 * decode raw device bytes into key codes and modifier keys.
 */
using Alnoto.Shared.Data;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Keyboards;

namespace Alnoto.Shared.Helpers.Device;

public class KeyboardDeviceHelper
{
    public static DeviceModel CreateKeyboardDevice(KeyboardInfoModel keyboardInfoModel)
    {
        // The keyboard model receives the whole info entry, unlike the empty model the gamepad
        // helper creates.
        var keyboardDeviceModel = new KeyboardDeviceModel(keyboardInfoModel);

        var deviceModel = new DeviceModel
        {
            DeviceType = DeviceType.Keyboard,
            DeviceName = keyboardInfoModel.DeviceName,
            DeviceMode = keyboardInfoModel.DeviceMode,
            CanUpdate = false,
            IsConnected = true,
            Image = keyboardInfoModel.Image,
            KeyboardDevice = keyboardDeviceModel
        };

        return deviceModel;
    }

    /// <summary>
    /// 根据 VID/PID 查找匹配的键盘设备信息
    /// </summary>
    public static KeyboardInfoModel? FindKeyboardInfo(int vendorId, int productId)
    {
        return DeviceData.Keyboard.SupportedList.FirstOrDefault(i => i.Match(vendorId, productId));
    }

    /// <summary>
    /// 将硬件返回的映射表数据解析为 int 数组。
    /// 每4字节读取为一个 int32。
    /// </summary>
    /// <param name="data">从硬件读取的映射表数据，长度须为4的倍数</param>
    /// <returns>解析后的 int 数组</returns>
    public static int[] ConvertKeymapList(byte[] data)
    {
        // Zero-length input returns the shared empty array instead of allocating a new one.
        if (data.Length == 0)
            return Array.Empty<int>();

        // A trailing group of one to three bytes is rejected rather than dropped; for example, a
        // 6-byte array throws.
        if (data.Length % 4 != 0)
            throw new ArgumentException("Byte array length must be a multiple of 4.");

        var result = new int[data.Length / 4];
        for (int i = 0; i < result.Length; i++)
        {
            // BitConverter reads in the machine's byte order, which is little-endian on x86 and
            // x64, so bytes 01 00 00 00 02 00 00 00 give [1, 2].
            result[i] = BitConverter.ToInt32(data, i * 4);
        }

        return result;
    }

    /// <summary>
    /// 将单字节组合键位掩码解析为修饰键列表。
    /// 一个字节（bit0-7）分别对应：L_CTRL, L_SHIFT, L_ALT, L_WIN, R_CTRL, R_SHIFT, R_ALT, R_WIN。
    /// </summary>
    /// <param name="keyByte">组合键位掩码字节</param>
    /// <returns>包含该字节中所有置位对应 KeyboardNormalKeyType 的列表</returns>
    public static List<KeyboardNormalKeyType> ParseKeyCombination(byte keyByte)
    {
        // Bits are tested from low to high, so the list keeps that order; for example, 0x11 gives
        // [KEY_L_CTRL, KEY_R_CTRL] and 0 gives an empty list.
        var result = new List<KeyboardNormalKeyType>();

        if ((keyByte & 0b00000001) != 0) result.Add(KeyboardNormalKeyType.KEY_L_CTRL);
        if ((keyByte & 0b00000010) != 0) result.Add(KeyboardNormalKeyType.KEY_L_SHIFT);
        if ((keyByte & 0b00000100) != 0) result.Add(KeyboardNormalKeyType.KEY_L_ALT);
        if ((keyByte & 0b00001000) != 0) result.Add(KeyboardNormalKeyType.KEY_L_WIN);
        if ((keyByte & 0b00010000) != 0) result.Add(KeyboardNormalKeyType.KEY_R_CTRL);
        if ((keyByte & 0b00100000) != 0) result.Add(KeyboardNormalKeyType.KEY_R_SHIFT);
        if ((keyByte & 0b01000000) != 0) result.Add(KeyboardNormalKeyType.KEY_R_ALT);
        if ((keyByte & 0b10000000) != 0) result.Add(KeyboardNormalKeyType.KEY_R_WIN);

        return result;
    }
}
