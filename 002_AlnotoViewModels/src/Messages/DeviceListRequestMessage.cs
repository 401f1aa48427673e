/*
 * Asks for the connected devices; the shell replies with them.
 */
using System.Collections.ObjectModel;
using Alnoto.Shared.Models.Devices;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Alnoto.Messages;

public class DeviceListRequestMessage : RequestMessage<ObservableCollection<DeviceModel>>
{
}
