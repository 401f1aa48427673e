/*
 * Sent when a profile is deleted: its id and the ids of the device configs removed with it.
 */
namespace Alnoto.Messages;

public class RemoveConfigMessage(Guid configId)
{
    public Guid ConfigId { get; } = configId;

    public List<Guid> DeviceConfigIdList { get; set; } = new List<Guid>();
}
