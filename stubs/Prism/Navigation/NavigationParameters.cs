/*
 * Stand-in for Prism's NavigationParameters (Prism is not served here): named values handed to
 * the view models of a navigation, with the members the programs call (Add, GetValue<T>).
 */
using System.Collections;

namespace Prism.Navigation
{
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _values = new();

        public void Add(string key, object value) => _values.Add(key, value);

        /// <summary>The value under key as T, or default(T) when the key is missing.</summary>
        public T GetValue<T>(string key) =>
            _values.TryGetValue(key, out var value) && value is T typed ? typed : default;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
