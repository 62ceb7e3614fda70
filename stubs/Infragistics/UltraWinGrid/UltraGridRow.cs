// Stand-in for Infragistics.Win.UltraWinGrid.UltraGridRow: one row of a band, over one item of the bound list.
using System.Collections.Generic;
using System.Data;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A row: the list item it shows (<see cref="ListObject"/>), its cells and, for a band with child bands,
    /// the child rows under it.
    /// </summary>
    public class UltraGridRow
    {
        private readonly UltraGridBase grid;
        private CellsCollection cells;
        private ChildBandsCollection childBands;
        private Activation activation;
        private bool hidden;
        private bool expanded;

        internal UltraGridRow(UltraGridBase grid, UltraGridBand band, object listObject, int listIndex, RowsCollection parentCollection)
        {
            this.grid = grid;
            Band = band;
            ListObject = listObject;
            ListIndex = listIndex;
            ParentCollection = parentCollection;
        }

        internal UltraGridBase Grid
        {
            get { return grid; }
        }

        public UltraGridBand Band { get; private set; }

        /// <summary>
        /// The item of the bound list (a DataRowView, an UltraDataRow or an object).
        /// </summary>
        public object ListObject { get; private set; }

        /// <summary>
        /// The index of <see cref="ListObject"/> in the bound list, whatever the sort.
        /// </summary>
        public int ListIndex { get; internal set; }

        public RowsCollection ParentCollection { get; private set; }

        public UltraGridRow ParentRow
        {
            get { return ParentCollection == null ? null : ParentCollection.ParentRow; }
        }

        /// <summary>
        /// The row's position among its sibling rows as shown.
        /// </summary>
        public int Index
        {
            get { return ParentCollection == null ? -1 : ParentCollection.IndexOf(this); }
        }

        /// <summary>
        /// False: new rows are typed into a separate template row and become ordinary rows.
        /// </summary>
        public bool IsAddRow
        {
            get { return false; }
        }

        public CellsCollection Cells
        {
            get { return cells ?? (cells = new CellsCollection(this)); }
        }

        public ChildBandsCollection ChildBands
        {
            get { return childBands ?? (childBands = new ChildBandsCollection(this)); }
        }

        public Appearance Appearance { get; set; } = new Appearance();

        public Appearance CellAppearance { get; set; } = new Appearance();

        public int RowSpacingBefore { get; set; }

        public Activation Activation
        {
            get { return activation; }
            set { activation = value; grid.RefreshRow(this); }
        }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; grid.OnRowsChanged(); }
        }

        /// <summary>
        /// True shows the child rows under this row.
        /// </summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded != value)
                {
                    expanded = value;
                    grid.OnRowsChanged();
                }
            }
        }

        public bool Selected
        {
            get { return grid.IsRowSelected(this); }
            set { grid.SelectRow(this, value); }
        }

        /// <summary>
        /// True when the row has child rows in any child band.
        /// </summary>
        public bool HasChild()
        {
            for (int i = 0; i < ChildBands.Count; i++)
            {
                if (ChildBands[i].Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Commits a pending edit of the row's item.
        /// </summary>
        public bool Update()
        {
            System.ComponentModel.IEditableObject editable = ListObject as System.ComponentModel.IEditableObject;
            if (editable != null)
            {
                editable.EndEdit();
            }
            return true;
        }

        internal void SetExpandedQuietly(bool value)
        {
            expanded = value;
        }

        /// <summary>
        /// The child bands already asked for (none when nothing looked at the child rows yet).
        /// </summary>
        internal IEnumerable<UltraGridChildBand> CreatedChildBands()
        {
            return childBands == null ? new UltraGridChildBand[0] : (IEnumerable<UltraGridChildBand>)childBands;
        }

        internal bool IsDeletedItem
        {
            get
            {
                DataRowView view = ListObject as DataRowView;
                return view != null && (view.Row.RowState == DataRowState.Deleted || view.Row.RowState == DataRowState.Detached);
            }
        }
    }

    /// <summary>
    /// A row heading a group of rows with one value; the grid shows rows flat, so none are made.
    /// </summary>
    public class UltraGridGroupByRow : UltraGridRow
    {
        internal UltraGridGroupByRow(UltraGridBase grid, UltraGridBand band, RowsCollection parentCollection)
            : base(grid, band, null, -1, parentCollection)
        {
        }
    }

    /// <summary>
    /// The child rows of a row in one child band.
    /// </summary>
    public class UltraGridChildBand
    {
        private readonly UltraGridRow parentRow;
        private RowsCollection rows;

        internal UltraGridChildBand(UltraGridRow parentRow, UltraGridBand band)
        {
            this.parentRow = parentRow;
            Band = band;
        }

        public UltraGridBand Band { get; private set; }

        internal bool HasRows
        {
            get { return rows != null; }
        }

        internal IEnumerable<UltraGridRow> CreatedRows()
        {
            return rows == null ? new UltraGridRow[0] : rows.InnerList.ToArray();
        }

        public RowsCollection Rows
        {
            get
            {
                if (rows == null)
                {
                    object list = parentRow.ListObject == null || Band.ParentDescriptor == null ? null : Band.ParentDescriptor.GetValue(parentRow.ListObject);
                    rows = new RowsCollection(parentRow.Grid, Band, parentRow, list as System.Collections.IList);
                }
                return rows;
            }
        }
    }

    /// <summary>
    /// The child bands of a row, by index or key.
    /// </summary>
    public class ChildBandsCollection : IEnumerable<UltraGridChildBand>
    {
        private readonly List<UltraGridChildBand> childBands = new List<UltraGridChildBand>();

        internal ChildBandsCollection(UltraGridRow row)
        {
            UltraGridLayout layout = row.Band.Layout;
            if (layout != null)
            {
                foreach (UltraGridBand band in layout.Bands)
                {
                    if (band.ParentBand == row.Band)
                    {
                        childBands.Add(new UltraGridChildBand(row, band));
                    }
                }
            }
        }

        public int Count
        {
            get { return childBands.Count; }
        }

        public UltraGridChildBand this[int index]
        {
            get { return childBands[index]; }
        }

        public UltraGridChildBand this[string key]
        {
            get { return childBands.Find(c => c.Band.Key == key); }
        }

        public UltraGridChildBand this[UltraGridBand band]
        {
            get { return childBands.Find(c => c.Band == band); }
        }

        public IEnumerator<UltraGridChildBand> GetEnumerator()
        {
            return childBands.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
