// Stand-in for the DevExpress collection extensions (not available): ForEach (DevExpress.Mvvm.Native) and AddRange (DevExpress.Xpf.CodeView).
using System;
using System.Collections.Generic;

namespace DevExpress.Mvvm.Native
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs <paramref name="action"/> on every item, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }
    }
}

namespace DevExpress.Xpf.CodeView
{
    public static class CollectionExtensions
    {
        /// <summary>Adds every item to the collection (an observable collection raises one Add per item).</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }
    }
}
