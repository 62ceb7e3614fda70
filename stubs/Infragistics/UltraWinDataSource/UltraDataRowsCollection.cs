// Stand-in for Infragistics.Win.UltraWinDataSource.UltraDataRowsCollection: the rows of one band (of the root or under one parent row).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>
    /// The rows of a band; a bindable list whose item fields are the band's columns and child bands.
    /// </summary>
    public class UltraDataRowsCollection : IList, ITypedList, IEnumerable<UltraDataRow>
    {
        private readonly UltraDataBand band;
        private readonly List<UltraDataRow> rows = new List<UltraDataRow>();

        internal UltraDataRowsCollection(UltraDataBand band, UltraDataRow parentRow)
        {
            this.band = band;
            ParentRow = parentRow;
        }

        public UltraDataRow ParentRow { get; private set; }

        public int Count
        {
            get { return rows.Count; }
        }

        public UltraDataRow this[int index]
        {
            get { return rows[index]; }
        }

        /// <summary>
        /// Adds an empty row at the end.
        /// </summary>
        public UltraDataRow Add()
        {
            return Add(true);
        }

        /// <summary>
        /// Adds an empty row at the end; <paramref name="fireEvents"/> is kept for the callers, bound grids follow either way.
        /// </summary>
        public UltraDataRow Add(bool fireEvents)
        {
            UltraDataRow row = new UltraDataRow(band, this);
            rows.Add(row);
            Changed();
            return row;
        }

        public void RemoveAt(int index)
        {
            RemoveAt(index, true);
        }

        /// <summary>
        /// fireEvents is ignored here as in Add, whereas in UltraDataSource it decides whether the
        /// data source raises its row-deleting and row-deleted events.
        /// </summary>
        public void RemoveAt(int index, bool fireEvents)
        {
            rows[index].ParentCollection = null;
            rows.RemoveAt(index);
            Changed();
        }

        public void Remove(UltraDataRow row)
        {
            int index = rows.IndexOf(row);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        public void Clear()
        {
            rows.Clear();
            Changed();
        }

        public int IndexOf(UltraDataRow row)
        {
            return rows.IndexOf(row);
        }

        private void Changed()
        {
            if (band.Source != null)
            {
                band.Source.OnDataChanged(null, false);
            }
        }

        public IEnumerator<UltraDataRow> GetEnumerator()
        {
            return ((IEnumerable<UltraDataRow>)rows.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region IList, ITypedList

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            UltraDataBand target = band;
            if (listAccessors != null)
            {
                foreach (PropertyDescriptor accessor in listAccessors)
                {
                    UltraDataBand child = target.ChildBands[accessor.Name];
                    if (child == null)
                    {
                        return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
                    }
                    target = child;
                }
            }
            return target.GetItemProperties();
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return band.Key;
        }

        object IList.this[int index]
        {
            get { return rows[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException("Rows are added with Add().");
        }

        bool IList.Contains(object value)
        {
            return value is UltraDataRow && rows.Contains((UltraDataRow)value);
        }

        int IList.IndexOf(object value)
        {
            return value is UltraDataRow ? rows.IndexOf((UltraDataRow)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Rows are inserted with Insert(int).");
        }

        void IList.Remove(object value)
        {
            if (value is UltraDataRow)
            {
                Remove((UltraDataRow)value);
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)rows).CopyTo(array, index);
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        #endregion
    }
}
