// Stand-in for Infragistics.Win.UltraWinDataSource.UltraDataColumn: a typed column of an UltraDataSource band.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>
    /// A column: its key, value type and whether bound grids may edit it.
    /// </summary>
    public class UltraDataColumn
    {
        public UltraDataColumn(string key)
        {
            Key = key;
            DataType = typeof(string);
        }

        public string Key { get; set; }

        public Type DataType { get; set; }

        public DefaultableBoolean ReadOnly { get; set; }

        /// <summary>
        /// The value of a row that never set this column; a value type's default when null.
        /// </summary>
        public object DefaultValue { get; set; }

        public UltraDataBand Band { get; internal set; }

        public override string ToString()
        {
            return Key;
        }
    }

    /// <summary>
    /// The columns of a band, by index or key.
    /// </summary>
    public class UltraDataColumnsCollection : IEnumerable<UltraDataColumn>
    {
        private readonly UltraDataBand band;
        private readonly List<UltraDataColumn> columns = new List<UltraDataColumn>();

        internal UltraDataColumnsCollection(UltraDataBand band)
        {
            this.band = band;
        }

        public UltraDataColumn this[string key]
        {
            get { return columns.Find(c => c.Key == key); }
        }

        public void AddRange(object[] newColumns)
        {
            foreach (object column in newColumns)
            {
                Add((UltraDataColumn)column);
            }
        }

        private void Add(UltraDataColumn column)
        {
            column.Band = band;
            columns.Add(column);
            band.Changed();
        }

        public IEnumerator<UltraDataColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
