// Stand-in for Infragistics.Win.UltraWinGrid.UltraGridCell: the value of one column in one row, read from and written to the bound item.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A cell: reads and writes its column's field of the row's list item (unbound columns keep the value here).
    /// </summary>
    public class UltraGridCell
    {
        private object unboundValue;
        private object originalUnboundValue;
        private bool unboundValueSet;
        private readonly object loadedValue;
        private Activation activation;
        private ValueList valueList;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            Row = row;
            Column = column;
            loadedValue = Value;
        }

        public UltraGridRow Row { get; private set; }

        public UltraGridColumn Column { get; private set; }

        public UltraGridBand Band
        {
            get { return Row.Band; }
        }

        public Appearance Appearance { get; set; } = new Appearance();

        public string ToolTipText { get; set; }

        public ColumnStyle Style { get; set; }

        /// <summary>
        /// The editor control this cell edits with; the column's when not set.
        /// </summary>
        public Component EditorComponent
        {
            get { return editorComponent; }
            set { editorComponent = value; Row.Grid.RefreshRow(Row); }
        }
        private Component editorComponent;

        internal Component EditorComponentResolved
        {
            get { return editorComponent ?? Column.EditorComponent; }
        }

        public Activation Activation
        {
            get { return activation; }
            set { activation = value; Row.Grid.RefreshRow(Row); }
        }

        /// <summary>
        /// The cell's own list of choices; the column's when not set.
        /// </summary>
        public ValueList ValueList
        {
            get { return valueList; }
            set { valueList = value; Row.Grid.RefreshRow(Row); }
        }

        /// <summary>
        /// The value; setting it converts text to the field's type and writes it to the list item.
        /// </summary>
        public object Value
        {
            get
            {
                PropertyDescriptor descriptor = Column.Descriptor;
                if (descriptor == null || Row.ListObject == null)
                {
                    return unboundValue;
                }
                return descriptor.GetValue(Row.ListObject);
            }
            set
            {
                Row.Grid.OnCellValueSet(this);
                PropertyDescriptor descriptor = Column.Descriptor;
                if (descriptor == null || Row.ListObject == null)
                {
                    if (!unboundValueSet)
                    {
                        originalUnboundValue = value;
                        unboundValueSet = true;
                    }
                    unboundValue = value;
                }
                else
                {
                    object converted = ConvertTo(value, descriptor.PropertyType);
                    if (converted == null && Row.ListObject is DataRowView)
                    {
                        converted = DBNull.Value;
                    }
                    descriptor.SetValue(Row.ListObject, converted);
                    IEditableObject editable = Row.ListObject as IEditableObject;
                    if (editable != null)
                    {
                        // This stub ends the item's edit at once, so every set of a bound value is
                        // committed straight away. In Infragistics the row keeps its change
                        // pending until Update is called or the grid's UpdateMode commits it.
                        editable.EndEdit();
                    }
                }
                Row.Grid.RefreshRow(Row);
            }
        }

        /// <summary>
        /// The value the cell was loaded with: the original version of a bound data row, else the
        /// item's value when the cell was made (as its row was shown), else the first value an unbound
        /// cell was given.
        /// </summary>
        public object OriginalValue
        {
            get
            {
                DataRowView view = Row.ListObject as DataRowView;
                PropertyDescriptor descriptor = Column.Descriptor;
                if (view != null && descriptor != null && view.Row.HasVersion(DataRowVersion.Original))
                {
                    return view.Row[descriptor.Name, DataRowVersion.Original];
                }
                return descriptor == null || Row.ListObject == null ? originalUnboundValue : loadedValue;
            }
        }

        /// <summary>
        /// The value as shown: through the value list and the column format.
        /// </summary>
        public string Text
        {
            get { return Row.Grid.GetDisplayText(this); }
        }

        internal ValueList ValueListResolved
        {
            get { return valueList ?? Column.ValueList; }
        }

        internal Activation ActivationResolved
        {
            get
            {
                Activation result = Column.CellActivation;
                if (Row.Activation > result)
                {
                    result = Row.Activation;
                }
                if (activation > result)
                {
                    result = activation;
                }
                return result;
            }
        }

        public void Activate()
        {
            Row.Grid.ActiveCell = this;
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value) || target == typeof(object))
            {
                return value;
            }
            string text = value as string;
            if (text != null)
            {
                if (text.Length == 0 && target != typeof(string))
                {
                    return null;
                }
                TypeConverter converter = TypeDescriptor.GetConverter(target);
                if (converter.CanConvertFrom(typeof(string)))
                {
                    return converter.ConvertFromString(text);
                }
            }
            if (target == typeof(string))
            {
                return value.ToString();
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return Convert.ChangeType(value, target);
            }
            return value;
        }
    }

    /// <summary>
    /// The cells of a row, by column, column key or index.
    /// </summary>
    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow row;
        private readonly Dictionary<UltraGridColumn, UltraGridCell> cells = new Dictionary<UltraGridColumn, UltraGridCell>();

        internal CellsCollection(UltraGridRow row)
        {
            this.row = row;
        }

        public UltraGridCell this[UltraGridColumn column]
        {
            get
            {
                UltraGridCell cell;
                if (!cells.TryGetValue(column, out cell))
                {
                    cell = new UltraGridCell(row, column);
                    cells[column] = cell;
                }
                return cell;
            }
        }

        public UltraGridCell this[string key]
        {
            get
            {
                UltraGridColumn column = row.Band.Columns[key];
                if (column == null)
                {
                    throw new ArgumentException("No column with key " + key + " in band " + row.Band.Key);
                }
                return this[column];
            }
        }

        public UltraGridCell this[int index]
        {
            get { return this[row.Band.Columns[index]]; }
        }

        public bool Exists(string key)
        {
            return row.Band.Columns[key] != null;
        }

        public IEnumerator<UltraGridCell> GetEnumerator()
        {
            foreach (UltraGridColumn column in row.Band.Columns)
            {
                yield return this[column];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
