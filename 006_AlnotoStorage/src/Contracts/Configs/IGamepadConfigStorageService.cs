/*
 * Storage contract for GamepadConfig records: the generic storage operations, with no queries of its own.
 */
namespace Alnoto.Storage.Contracts.Configs
{
    public interface IGamepadConfigStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Configs.GamepadConfig>
    {
    }
}
