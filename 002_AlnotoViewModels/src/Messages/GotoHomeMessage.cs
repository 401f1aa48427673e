/*
 * Sent by the shell's home action before it shows the home screen; receivers react to its type alone.
 */
namespace Alnoto.Messages;

public class GotoHomeMessage
{
}
