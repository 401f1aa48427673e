/*
 * How a local config compares with its cloud copy. Synced and LocalOld, the view model's names,
 * are aliases of Both and CloudNewer.
 */
namespace Alnoto.Shared.Models.Configs;

public enum ConfigSyncStatus
{
    LocalOnly,
    CloudOnly,
    Both,
    LocalNewer,
    CloudNewer,
    Synced = Both,
    LocalOld = CloudNewer
}
