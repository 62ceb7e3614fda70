using System;
using System.Collections.Generic;

namespace Elvizo.ESD.Managers.MRU
{
    /// <summary>
    /// The most recently used entries, newest first, each once; the oldest drop off beyond a maximum count.
    /// </summary>
    public class MRUFileList
    {
        private readonly List<string> list = new List<string>();

        private readonly int maxCount;

        internal MRUFileList(int maxCount)
        {
            this.maxCount = maxCount;
        }

        /// <summary>
        /// Raised after the list changed.
        /// </summary>
        internal event EventHandler Changed;

        /// <summary>
        /// The entries, newest first.
        /// </summary>
        public IList<string> List
        {
            get { return list.AsReadOnly(); }
        }

        /// <summary>
        /// Puts the entry first, taking it from where it was.
        /// </summary>
        public void Add(string entry)
        {
            if (string.IsNullOrEmpty(entry))
            {
                return;
            }
            list.Remove(entry);
            list.Insert(0, entry);
            if (list.Count > maxCount)
            {
                list.RemoveRange(maxCount, list.Count - maxCount);
            }
            OnChanged();
        }

        /// <summary>
        /// Takes the entry out; an entry not listed is ignored.
        /// </summary>
        public void Remove(string entry)
        {
            if (list.Remove(entry))
            {
                OnChanged();
            }
        }

        internal void Load(IEnumerable<string> entries)
        {
            list.Clear();
            foreach (string entry in entries)
            {
                if (!string.IsNullOrEmpty(entry) && !list.Contains(entry) && list.Count < maxCount)
                {
                    list.Add(entry);
                }
            }
        }

        private void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
