// Stand-in for Infragistics.Shared.KeyedSubObjectsCollectionBase: an ordered collection whose items are also found by key.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Shared
{
    /// <summary>
    /// An item of a keyed collection.
    /// </summary>
    public interface IKeyedSubObject
    {
        string Key { get; }
    }

    /// <summary>
    /// Ordered items, also found by key (case-insensitive, as the callers' keys come from resources and code).
    /// </summary>
    public abstract class KeyedSubObjectsCollectionBase : IEnumerable
    {
        private readonly List<IKeyedSubObject> items = new List<IKeyedSubObject>();

        public int Count
        {
            get { return items.Count; }
        }

        public bool Exists(string key)
        {
            return IndexOf(key) >= 0;
        }

        public int IndexOf(string key)
        {
            return items.FindIndex(i => string.Equals(i.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }

        protected IKeyedSubObject GetItem(string key)
        {
            int index = IndexOf(key);
            if (index < 0)
            {
                throw new KeyNotFoundException("Key not found: " + key);
            }
            return items[index];
        }

        protected virtual void InternalAdd(IKeyedSubObject item)
        {
            items.Add(item);
            OnChanged();
        }

        protected virtual void InternalRemove(IKeyedSubObject item)
        {
            items.Remove(item);
            OnChanged();
        }

        protected virtual void InternalClear()
        {
            items.Clear();
            OnChanged();
        }

        /// <summary>
        /// Called after every change; owners redraw here.
        /// </summary>
        protected virtual void OnChanged()
        {
        }
    }
}
