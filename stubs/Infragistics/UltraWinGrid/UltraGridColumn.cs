// Stand-in for Infragistics.Win.UltraWinGrid.UltraGridColumn: one column of a grid band, bound to a field of the data by key.
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A column of a band: the field it shows (by <see cref="Key"/>), its header and how its cells look and edit.
    /// </summary>
    public class UltraGridColumn : Shared.IKeyedSubObject
    {
        private readonly ColumnHeader header;
        private int width = 100;
        private SortIndicator sortIndicator;

        public UltraGridColumn(string key)
        {
            Key = key;
            header = new ColumnHeader(this);
            Header.VisiblePosition = -1;
        }

        public string Key { get; private set; }

        public ColumnHeader Header
        {
            get { return header; }
        }

        /// <summary>
        /// The band holding the column; null until the column is added to one.
        /// </summary>
        public UltraGridBand Band { get; internal set; }

        public UltraGridLayout Layout
        {
            get { return Band == null ? null : Band.Layout; }
        }

        /// <summary>
        /// The field of the data the column shows; null for a column the data does not have.
        /// </summary>
        internal PropertyDescriptor Descriptor { get; set; }

        public Type DataType
        {
            get { return Descriptor == null ? typeof(string) : Descriptor.PropertyType; }
        }

        public int Index
        {
            get { return Band == null ? -1 : Band.Columns.IndexOf(this); }
        }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; Changed(); }
        }
        private bool hidden;

        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        public int MinWidth { get; set; }

        public int MaxWidth { get; set; }

        /// <summary>
        /// The width the column takes on screen.
        /// </summary>
        public int Extent
        {
            get { return width; }
        }

        /// <summary>
        /// A .NET format string for the cell text (dates, numbers).
        /// </summary>
        public string Format { get; set; }

        public Activation CellActivation
        {
            get { return cellActivation; }
            set { cellActivation = value; Changed(); }
        }
        private Activation cellActivation;

        public CellClickAction CellClickAction { get; set; }

        public ColumnStyle Style
        {
            get { return style; }
            set { style = value; Changed(); }
        }
        private ColumnStyle style;

        public ButtonDisplayStyle ButtonDisplayStyle { get; set; }

        public ValueList ValueList
        {
            get { return valueList; }
            set { valueList = value; Changed(); }
        }
        private ValueList valueList;

        public Appearance CellAppearance { get; set; } = new Appearance();

        public ExcludeFromColumnChooser ExcludeFromColumnChooser { get; set; }

        public IEditorDataFilter EditorDataFilter { get; set; }

        public InvalidValueBehavior InvalidValueBehavior { get; set; }

        /// <summary>
        /// The value new rows get in this column.
        /// </summary>
        public object DefaultCellValue { get; set; }

        /// <summary>
        /// The smallest value an edit may enter; null for no limit.
        /// </summary>
        public object MinValue { get; set; }

        /// <summary>
        /// The largest value an edit may enter; null for no limit.
        /// </summary>
        public object MaxValue { get; set; }

        /// <summary>
        /// The input mask of the editor (e.g. "{double:-16.6}"); kept only, values are checked by type and range.
        /// </summary>
        public string MaskInput { get; set; }

        public char PromptChar { get; set; } = '_';

        /// <summary>
        /// The editor control the column's cells edit with; a text editor removes the edit button.
        /// </summary>
        public System.ComponentModel.Component EditorComponent
        {
            get { return editorComponent; }
            set { editorComponent = value; Changed(); }
        }
        private System.ComponentModel.Component editorComponent;

        public DefaultableBoolean HiddenWhenGroupBy { get; set; }

        /// <summary>
        /// Setting Ascending or Descending sorts the band's rows by this column; None clears it.
        /// </summary>
        public SortIndicator SortIndicator
        {
            get { return sortIndicator; }
            set
            {
                if (sortIndicator == value)
                {
                    return;
                }
                sortIndicator = value;
                if (Band != null)
                {
                    if (value == SortIndicator.Ascending || value == SortIndicator.Descending)
                    {
                        if (!Band.SortedColumns.Contains(this))
                        {
                            Band.SortedColumns.AddInternal(this);
                        }
                    }
                    else
                    {
                        Band.SortedColumns.RemoveInternal(this);
                    }
                    Band.OnSortChanged();
                }
            }
        }

        internal void SetSortIndicator(SortIndicator value)
        {
            sortIndicator = value;
        }

        /// <summary>
        /// The next (or previous, first, last) visible column of the band in display order.
        /// </summary>
        public UltraGridColumn GetRelatedVisibleColumn(VisibleRelation relation)
        {
            if (Band == null)
            {
                return null;
            }
            var visible = Band.GetVisibleColumns();
            int index = visible.IndexOf(this);
            switch (relation)
            {
                case VisibleRelation.First:
                    return visible.Count > 0 ? visible[0] : null;
                case VisibleRelation.Last:
                    return visible.Count > 0 ? visible[visible.Count - 1] : null;
                case VisibleRelation.Next:
                    return index >= 0 && index + 1 < visible.Count ? visible[index + 1] : null;
                default:
                    return index > 0 ? visible[index - 1] : null;
            }
        }

        private void Changed()
        {
            if (Band != null)
            {
                Band.OnLayoutChanged();
            }
        }

        public override string ToString()
        {
            return Key;
        }
    }

    /// <summary>
    /// The common part of grid headers.
    /// </summary>
    public abstract class HeaderBase
    {
        private string caption;

        public string Caption
        {
            get { return caption ?? DefaultCaption; }
            set { caption = value; OnChanged(); }
        }

        public int VisiblePosition
        {
            get { return visiblePosition; }
            set { visiblePosition = value; OnChanged(); }
        }
        private int visiblePosition;

        public bool Fixed { get; set; }

        public int Height { get; set; } = 20;

        public Appearance Appearance { get; set; } = new Appearance();

        public string ToolTipText { get; set; }

        protected abstract string DefaultCaption { get; }

        protected virtual void OnChanged()
        {
        }
    }

    /// <summary>
    /// The header of a column.
    /// </summary>
    public class ColumnHeader : HeaderBase
    {
        private readonly UltraGridColumn column;

        internal ColumnHeader(UltraGridColumn column)
        {
            this.column = column;
        }

        public UltraGridColumn Column
        {
            get { return column; }
        }

        protected override string DefaultCaption
        {
            get { return column.Descriptor != null ? column.Descriptor.DisplayName : column.Key; }
        }

        protected override void OnChanged()
        {
            if (column.Band != null)
            {
                column.Band.OnLayoutChanged();
            }
        }
    }
}
