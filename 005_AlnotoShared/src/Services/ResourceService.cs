/*
 * Wraps one WPF ResourceDictionary for typed lookups and hands out that same dictionary so
 * language resources can be loaded into it.
 */
using System.Windows;

namespace Alnoto.Shared.Services
{
    public class ResourceService : IResourceService
    {
        private ResourceDictionary _resources;

        public ResourceService(ResourceDictionary resources)
        {
            _resources = resources;
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <typeparam name="T">实例对象类型</typeparam>
        /// <param name="key">资源的键</param>
        /// <returns>资源具体值</returns>
        public T Get<T>(string key)
        {
            var value = _resources[key];

            // A null value or one of another type yields default(T) instead of a cast exception;
            // for string that means null.
            if (value is T)
            {
                return (T)(value);
            }
            
            return default(T);
        }

        public ResourceDictionary GetResourceDictionary()
        {
            return _resources;
        }
    }
}
