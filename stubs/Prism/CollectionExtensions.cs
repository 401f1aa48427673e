/*
 * Stand-in for Prism.Core's CollectionExtensions (the Prism package is not served): AddRange on
 * any Collection<T>, such as an ObservableCollection<T>, in the namespace Prism puts it in.
 */
namespace System.Collections.ObjectModel
{
    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
