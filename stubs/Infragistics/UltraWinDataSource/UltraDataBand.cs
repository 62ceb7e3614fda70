// Stand-in for Infragistics.Win.UltraWinDataSource.UltraDataBand: one level of an UltraDataSource, with its columns and child bands.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>
    /// A band: its columns and the bands its rows hold child rows of.
    /// </summary>
    public class UltraDataBand
    {
        private readonly UltraDataColumnsCollection columns;
        private readonly UltraDataBandsCollection childBands;
        private string key;

        public UltraDataBand(string key)
        {
            this.key = key;
            columns = new UltraDataColumnsCollection(this);
            childBands = new UltraDataBandsCollection(this);
        }

        public string Key
        {
            get { return key; }
            set { key = value; Changed(); }
        }

        public UltraDataBand ParentBand { get; internal set; }

        public UltraDataColumnsCollection Columns
        {
            get { return columns; }
        }

        public UltraDataBandsCollection ChildBands
        {
            get { return childBands; }
        }

        internal UltraDataSource Source
        {
            get { return source ?? (ParentBand == null ? null : ParentBand.Source); }
            set { source = value; }
        }
        private UltraDataSource source;

        /// <summary>
        /// The fields of this band's rows: its columns, then one child list per child band.
        /// </summary>
        internal PropertyDescriptorCollection GetItemProperties()
        {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            foreach (UltraDataColumn column in columns)
            {
                properties.Add(new ColumnDescriptor(column));
            }
            foreach (UltraDataBand child in childBands)
            {
                properties.Add(new ChildBandDescriptor(child));
            }
            return new PropertyDescriptorCollection(properties.ToArray());
        }

        internal void Changed()
        {
            if (Source != null)
            {
                Source.OnDataChanged(null, true);
            }
        }

        public override string ToString()
        {
            return key;
        }

        /// <summary>
        /// A column as a bindable field of <see cref="UltraDataRow"/>.
        /// </summary>
        private class ColumnDescriptor : PropertyDescriptor
        {
            private readonly UltraDataColumn column;

            internal ColumnDescriptor(UltraDataColumn column)
                : base(column.Key, null)
            {
                this.column = column;
            }

            public override System.Type ComponentType
            {
                get { return typeof(UltraDataRow); }
            }

            public override bool IsReadOnly
            {
                get { return column.ReadOnly == DefaultableBoolean.True; }
            }

            public override System.Type PropertyType
            {
                get { return column.DataType; }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                return ((UltraDataRow)component)[column.Key];
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                ((UltraDataRow)component)[column.Key] = value;
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }

        /// <summary>
        /// A child band as a bindable child list of <see cref="UltraDataRow"/>.
        /// </summary>
        private class ChildBandDescriptor : PropertyDescriptor
        {
            private readonly UltraDataBand band;

            internal ChildBandDescriptor(UltraDataBand band)
                : base(band.Key, null)
            {
                this.band = band;
            }

            public override System.Type ComponentType
            {
                get { return typeof(UltraDataRow); }
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override System.Type PropertyType
            {
                get { return typeof(UltraDataRowsCollection); }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                return ((UltraDataRow)component).GetChildRows(band);
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The child bands of a band.
    /// </summary>
    public class UltraDataBandsCollection : IEnumerable<UltraDataBand>
    {
        private readonly UltraDataBand owner;
        private readonly List<UltraDataBand> bands = new List<UltraDataBand>();

        internal UltraDataBandsCollection(UltraDataBand owner)
        {
            this.owner = owner;
        }

        public UltraDataBand this[string key]
        {
            get { return bands.Find(b => b.Key == key); }
        }

        public void AddRange(object[] newBands)
        {
            foreach (object band in newBands)
            {
                Add((UltraDataBand)band);
            }
        }

        private void Add(UltraDataBand band)
        {
            band.ParentBand = owner;
            bands.Add(band);
            owner.Changed();
        }

        public IEnumerator<UltraDataBand> GetEnumerator()
        {
            return bands.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
