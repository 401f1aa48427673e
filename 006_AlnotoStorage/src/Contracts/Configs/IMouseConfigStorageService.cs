/*
 * Storage contract for MouseConfig records: the generic storage operations, with no queries of its own.
 */
namespace Alnoto.Storage.Contracts.Configs
{
    public interface IMouseConfigStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Configs.MouseConfig>
    {
    }
}
