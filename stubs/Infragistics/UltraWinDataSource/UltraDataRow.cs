// Stand-in for Infragistics.Win.UltraWinDataSource.UltraDataRow: one row of an UltraDataSource band, holding its values and child rows.
using System;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>
    /// A row: values by column key and, per child band, a list of child rows.
    /// </summary>
    public class UltraDataRow
    {
        /// <summary>
        /// Values live only in this dictionary. The real UltraDataSource can also supply cell
        /// values on demand through its CellDataRequested event, which this stub does not have.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<UltraDataBand, UltraDataRowsCollection> childRows = new Dictionary<UltraDataBand, UltraDataRowsCollection>();

        internal UltraDataRow(UltraDataBand band, UltraDataRowsCollection parentCollection)
        {
            Band = band;
            ParentCollection = parentCollection;
        }

        public UltraDataBand Band { get; private set; }

        internal UltraDataRowsCollection ParentCollection { get; set; }

        /// <summary>
        /// The row's position in its rows collection.
        /// </summary>
        public int Index
        {
            get { return ParentCollection == null ? -1 : ParentCollection.IndexOf(this); }
        }

        public object Tag { get; set; }

        /// <summary>
        /// The value of a column; setting it converts to the column's type.
        /// </summary>
        public object this[string columnKey]
        {
            get
            {
                object value;
                if (values.TryGetValue(columnKey, out value))
                {
                    return value;
                }
                UltraDataColumn column = Band.Columns[columnKey];
                if (column == null)
                {
                    throw new ArgumentException("No column " + columnKey + " in band " + Band.Key);
                }
                if (column.DefaultValue != null)
                {
                    return column.DefaultValue;
                }
                return column.DataType.IsValueType && Nullable.GetUnderlyingType(column.DataType) == null ? Activator.CreateInstance(column.DataType) : DBNull.Value;
            }
            set
            {
                UltraDataColumn column = Band.Columns[columnKey];
                if (column == null)
                {
                    throw new ArgumentException("No column " + columnKey + " in band " + Band.Key);
                }
                values[columnKey] = Convert(value, column.DataType);
                if (Band.Source != null)
                {
                    Band.Source.OnDataChanged(this, false);
                }
            }
        }

        /// <summary>
        /// The child rows of the child band with <paramref name="childBandKey"/>.
        /// </summary>
        public UltraDataRowsCollection GetChildRows(string childBandKey)
        {
            UltraDataBand childBand = Band.ChildBands[childBandKey];
            if (childBand == null)
            {
                throw new ArgumentException("No child band " + childBandKey + " in band " + Band.Key);
            }
            return GetChildRows(childBand);
        }

        public UltraDataRowsCollection GetChildRows(UltraDataBand childBand)
        {
            UltraDataRowsCollection rows;
            if (!childRows.TryGetValue(childBand, out rows))
            {
                rows = new UltraDataRowsCollection(childBand, this);
                childRows[childBand] = rows;
            }
            return rows;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value) || target == typeof(object))
            {
                return value;
            }
            if (target == typeof(string))
            {
                return value.ToString();
            }
            if (value is string && ((string)value).Length == 0)
            {
                return DBNull.Value;
            }
            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(target);
            if (value is string && converter.CanConvertFrom(typeof(string)))
            {
                return converter.ConvertFromInvariantString((string)value);
            }
            return System.Convert.ChangeType(value, target);
        }
    }
}
