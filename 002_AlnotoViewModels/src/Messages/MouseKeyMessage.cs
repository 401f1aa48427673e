/*
 * A mouse key press that the device reports (MouseDeviceManager.Execute): the device id and key code.
 */
namespace Alnoto.Messages;

public class MouseKeyMessage(string deviceId, string keyCode)
{
    public string DeviceId { get; } = deviceId;

    public string KeyCode { get; } = keyCode;
}
