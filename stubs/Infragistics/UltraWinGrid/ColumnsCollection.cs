// Stand-in for Infragistics.Win.UltraWinGrid.ColumnsCollection: the columns of a band, by index or key.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The columns of a band. A key the band lacks gives null.
    /// </summary>
    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly UltraGridBand band;
        private readonly List<UltraGridColumn> columns = new List<UltraGridColumn>();

        internal ColumnsCollection(UltraGridBand band)
        {
            this.band = band;
        }

        public int Count
        {
            get { return columns.Count; }
        }

        public UltraGridColumn this[int index]
        {
            get { return columns[index]; }
        }

        /// <summary>
        /// A key no column has gives null here, unlike the Infragistics ColumnsCollection, whose
        /// string indexer throws for an unknown key; Exists below depends on that null.
        /// </summary>
        public UltraGridColumn this[string key]
        {
            get { return columns.Find(c => string.Equals(c.Key, key, System.StringComparison.OrdinalIgnoreCase)); }
        }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public int IndexOf(UltraGridColumn column)
        {
            return columns.IndexOf(column);
        }

        public void AddRange(object[] newColumns)
        {
            foreach (object column in newColumns)
            {
                Add((UltraGridColumn)column);
            }
        }

        internal void Add(UltraGridColumn column)
        {
            if (column.Header.VisiblePosition < 0)
            {
                column.Header.VisiblePosition = columns.Count;
            }
            column.Band = band;
            columns.Add(column);
            band.OnLayoutChanged();
        }

        internal void Clear()
        {
            columns.Clear();
        }

        public IEnumerator<UltraGridColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
