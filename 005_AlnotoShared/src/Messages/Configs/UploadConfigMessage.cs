/*
 * Upload request carrying an optional id of the config.
 */
namespace Alnoto.Shared.Messages.Configs;

public class UploadConfigMessage
{
    public Guid? ConfigId { get; set; }
}
