/*
 * Message type with no payload; receivers react to its type alone.
 */
namespace Alnoto.Shared.Messages;

public class LoadingTimeoutMessage
{

}
