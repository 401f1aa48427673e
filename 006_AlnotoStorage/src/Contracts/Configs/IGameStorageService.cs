/*
 * Storage contract for Game records: the generic storage operations, with no queries of its own.
 */
namespace Alnoto.Storage.Contracts.Configs
{
    public interface IGameStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Configs.Game>
    {
    }
}
