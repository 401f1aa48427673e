/*
 * Storage contract for KeyboardConfig records: the generic storage operations, with no queries of its own.
 */
namespace Alnoto.Storage.Contracts.Configs
{
    public interface IKeyboardConfigStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Configs.KeyboardConfig>
    {
    }
}
