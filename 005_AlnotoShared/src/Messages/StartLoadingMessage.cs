/*
 * Loading-start message with optional Content text for the display.
 */
namespace Alnoto.Shared.Messages;

public class StartLoadingMessage
{
    public string? Content { get; set; }
}
