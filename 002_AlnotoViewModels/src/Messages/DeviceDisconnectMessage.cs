/*
 * Sent by the shell when a connected device goes away; Device is the one that went.
 */
using Alnoto.Shared.Models.Devices;

namespace Alnoto.Messages;

public class DeviceDisconnectMessage(DeviceModel device)
{
    public DeviceModel Device { get; } = device;
}
