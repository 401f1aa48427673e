/*
 * Download request with an optional config id and a force flag.
 */
namespace Alnoto.Shared.Messages.Configs;

public class DownloadConfigMessage
{
    public Guid? ConfigId { get; set; }
    public bool ForceDownload { get; set; }
}
