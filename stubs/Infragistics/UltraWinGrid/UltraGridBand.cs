// Stand-in for Infragistics.Win.UltraWinGrid.UltraGridBand: one level of the grid's data (a table or a child list) with its columns.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A level of the bound data: band 0 is the root list, the others are child lists of a parent band's rows.
    /// </summary>
    public class UltraGridBand : Shared.IKeyedSubObject
    {
        private readonly ColumnsCollection columns;
        private readonly SortedColumnsCollection sortedColumns;
        private readonly UltraGridOverride bandOverride = new UltraGridOverride();
        private readonly CardSettings cardSettings = new CardSettings();

        /// <summary>
        /// The designer's form: the band of <paramref name="key"/> whose parent is band <paramref name="parentIndex"/> (-1 for the root).
        /// </summary>
        public UltraGridBand(string key, int parentIndex)
        {
            Key = key;
            ParentIndex = parentIndex;
            columns = new ColumnsCollection(this);
            sortedColumns = new SortedColumnsCollection(this);
            ColHeadersVisible = true;
        }

        public string Key { get; internal set; }

        internal int ParentIndex { get; set; }

        public UltraGridLayout Layout { get; internal set; }

        public int Index
        {
            get { return Layout == null ? -1 : Layout.Bands.IndexOf(this); }
        }

        public UltraGridBand ParentBand { get; internal set; }

        /// <summary>
        /// The band's child list field of its parent band's rows; null for the root band.
        /// </summary>
        internal PropertyDescriptor ParentDescriptor { get; set; }

        public ColumnsCollection Columns
        {
            get { return columns; }
        }

        public SortedColumnsCollection SortedColumns
        {
            get { return sortedColumns; }
        }

        public UltraGridOverride Override
        {
            get { return bandOverride; }
        }

        public CardSettings CardSettings
        {
            get { return cardSettings; }
        }

        public bool ColHeadersVisible { get; set; }

        public BandHeader Header
        {
            get { return header ?? (header = new BandHeader(this)); }
        }
        private BandHeader header;

        public bool Hidden { get; set; }

        /// <summary>
        /// Whether the band's header (its caption) shows over its rows.
        /// </summary>
        public bool HeaderVisible { get; set; }

        /// <summary>
        /// Every row of this band in the grid, under all parent rows.
        /// </summary>
        public IEnumerable<UltraGridRow> GetRowEnumerator(GridRowType rowTypes)
        {
            if (Layout == null || Layout.Grid == null)
            {
                return new UltraGridRow[0];
            }
            return Layout.Grid.Rows.GetRowEnumerator(rowTypes, this, null);
        }

        public int Indentation { get; set; } = 16;

        public bool CardView { get; set; }

        /// <summary>
        /// The width of the row selectors in front of the band's rows.
        /// </summary>
        public int RowSelectorWidthResolved
        {
            get { return Layout != null && Layout.Grid != null ? Layout.Grid.RowSelectorWidth : 0; }
        }

        /// <summary>
        /// The visible columns in display order.
        /// </summary>
        public List<UltraGridColumn> GetVisibleColumns()
        {
            return columns.Where(c => !c.Hidden).OrderBy(c => c.Header.VisiblePosition).ToList();
        }

        public UltraGridColumn GetFirstVisibleCol(ColScrollRegion colScrollRegion, bool includeNonActivateable)
        {
            return GetVisibleColumns().FirstOrDefault();
        }

        /// <summary>
        /// The x of the given part of the band's rows, in grid coordinates.
        /// </summary>
        public int GetOrigin(BandOrigin origin)
        {
            int x = Index > 0 ? Index * Indentation : 0;
            return origin == BandOrigin.RowCellArea ? x + RowSelectorWidthResolved : x;
        }

        /// <summary>
        /// The width of the band's rows from the given part on.
        /// </summary>
        public int GetExtent(BandOrigin origin)
        {
            int width = GetVisibleColumns().Sum(c => c.Width);
            return origin == BandOrigin.RowCellArea ? width : width + RowSelectorWidthResolved;
        }

        /// <summary>
        /// Adds a new item to the band's list (under the active row's parent for a child band) and activates its row.
        /// </summary>
        public UltraGridRow AddNew()
        {
            return Layout == null || Layout.Grid == null ? null : Layout.Grid.AddNewRow(this);
        }

        internal void OnLayoutChanged()
        {
            if (Layout != null)
            {
                Layout.OnChanged();
            }
        }

        internal void OnSortChanged()
        {
            if (Layout != null && Layout.Grid != null)
            {
                Layout.Grid.ApplySort(this);
            }
        }

        public override string ToString()
        {
            return Key;
        }
    }

    /// <summary>
    /// The header over a band's rows; its caption is the band key unless set.
    /// </summary>
    public class BandHeader : HeaderBase
    {
        private readonly UltraGridBand band;

        internal BandHeader(UltraGridBand band)
        {
            this.band = band;
        }

        protected override string DefaultCaption
        {
            get { return band.Key; }
        }
    }

    /// <summary>
    /// The columns a band's rows are sorted by, first column first.
    /// </summary>
    public class SortedColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly UltraGridBand band;
        private readonly List<UltraGridColumn> columns = new List<UltraGridColumn>();

        internal SortedColumnsCollection(UltraGridBand band)
        {
            this.band = band;
        }

        public int Count
        {
            get { return columns.Count; }
        }

        public bool Contains(UltraGridColumn column)
        {
            return columns.Contains(column);
        }

        /// <summary>
        /// Sorts by <paramref name="column"/> too and resorts the rows.
        /// </summary>
        public int Add(UltraGridColumn column, bool descending)
        {
            if (!columns.Contains(column))
            {
                columns.Add(column);
            }
            column.SetSortIndicator(descending ? SortIndicator.Descending : SortIndicator.Ascending);
            band.OnSortChanged();
            return columns.IndexOf(column);
        }

        /// <summary>
        /// Sorts the rows again by the current columns.
        /// </summary>
        public void RefreshSort(bool regroup)
        {
            band.OnSortChanged();
        }

        internal void AddInternal(UltraGridColumn column)
        {
            columns.Add(column);
        }

        internal void RemoveInternal(UltraGridColumn column)
        {
            columns.Remove(column);
        }

        internal void SetColumns(IEnumerable<UltraGridColumn> sorted)
        {
            columns.Clear();
            columns.AddRange(sorted);
        }

        public IEnumerator<UltraGridColumn> GetEnumerator()
        {
            return columns.ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Card view sizes of a band; kept only.
    /// </summary>
    public class CardSettings
    {
        public int LabelWidth { get; set; }

        public int MaxCardAreaRows { get; set; }

        public int Width { get; set; }
    }

    /// <summary>
    /// The bands of a grid layout.
    /// </summary>
    public class BandsCollection : IEnumerable<UltraGridBand>
    {
        private readonly List<UltraGridBand> bands = new List<UltraGridBand>();

        public int Count
        {
            get { return bands.Count; }
        }

        public UltraGridBand this[int index]
        {
            get { return bands[index]; }
        }

        public int IndexOf(UltraGridBand band)
        {
            return bands.IndexOf(band);
        }

        internal void Add(UltraGridBand band)
        {
            bands.Add(band);
        }

        internal void Clear()
        {
            bands.Clear();
        }

        public IEnumerator<UltraGridBand> GetEnumerator()
        {
            return bands.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
