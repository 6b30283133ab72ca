using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// A dictionary that holds its values weakly; a value that was collected counts as absent.
    /// </summary>
    internal sealed class WeakValueDictionary<TKey, TValue> where TValue : class
    {
        private readonly Dictionary<TKey, WeakReference<TValue>> store = new Dictionary<TKey, WeakReference<TValue>>();

        public void Add(TKey key, TValue value)
        {
            if (store.TryGetValue(key, out var existing) && !existing.TryGetTarget(out _))
                store.Remove(key);
            store.Add(key, new WeakReference<TValue>(value));
        }

        public bool ContainsKey(TKey key) => TryGetValue(key, out _);

        public bool TryGetValue(TKey key, out TValue value)
        {
            value = null;
            return store.TryGetValue(key, out var reference) && reference.TryGetTarget(out value);
        }

        /// <summary>
        /// Removes the entries whose values were collected.
        /// </summary>
        public void CullTheDead()
        {
            var dead = new List<TKey>();
            foreach (var pair in store)
                if (!pair.Value.TryGetTarget(out _))
                    dead.Add(pair.Key);
            foreach (var key in dead)
                store.Remove(key);
        }
    }
}
