/*
 * Typed lookups in one WPF ResourceDictionary (implemented by ResourceService).
 */
using System.Windows;

namespace Alnoto.Shared.Services
{
    public interface IResourceService
    {
        T Get<T>(string key);

        ResourceDictionary GetResourceDictionary();
    }
}
