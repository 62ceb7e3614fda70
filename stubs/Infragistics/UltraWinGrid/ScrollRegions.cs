// Stand-in for Infragistics.Win.UltraWinGrid row and column scroll regions: what part of the grid is scrolled into view.
using System.Collections.Generic;
using System.Linq;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The grid's vertical scroll state: the rows in view.
    /// </summary>
    public class RowScrollRegion
    {
        private readonly UltraGridBase grid;

        internal RowScrollRegion(UltraGridBase grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// The top row in view, or null.
        /// </summary>
        public UltraGridRow FirstRow
        {
            get { return grid.DisplayedRows.FirstOrDefault(); }
        }

        public VisibleRowsCollection VisibleRows
        {
            get { return new VisibleRowsCollection(grid.DisplayedRows.Select(r => new VisibleRow(r)).ToList()); }
        }
    }

    /// <summary>
    /// The rows in view.
    /// </summary>
    public class VisibleRowsCollection : IEnumerable<VisibleRow>
    {
        private readonly List<VisibleRow> rows;

        internal VisibleRowsCollection(List<VisibleRow> rows)
        {
            this.rows = rows;
        }

        public int Count
        {
            get { return rows.Count; }
        }

        public VisibleRow this[int index]
        {
            get { return rows[index]; }
        }

        public IEnumerator<VisibleRow> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A row in view.
    /// </summary>
    public class VisibleRow
    {
        internal VisibleRow(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; private set; }
    }

    /// <summary>
    /// The grid's horizontal scroll state.
    /// </summary>
    public class ColScrollRegion
    {
        private readonly UltraGridBase grid;

        internal ColScrollRegion(UltraGridBase grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// How far the grid is scrolled to the right, in pixels.
        /// </summary>
        public int Position
        {
            get { return grid.View.HorizontalScrollingOffset; }
            set { grid.View.HorizontalScrollingOffset = value; }
        }

        public UltraGridLayout Layout
        {
            get { return grid.DisplayLayout; }
        }

        /// <summary>
        /// The column headers of band 0 in view order.
        /// </summary>
        public VisibleHeadersCollection VisibleHeaders
        {
            get
            {
                List<VisibleHeader> headers = new List<VisibleHeader>();
                if (grid.DisplayLayout.Bands.Count > 0)
                {
                    headers.AddRange(grid.DisplayLayout.Bands[0].GetVisibleColumns().Select(c => new VisibleHeader(c.Header)));
                }
                return new VisibleHeadersCollection(headers);
            }
        }
    }

    /// <summary>
    /// The column headers in view.
    /// </summary>
    public class VisibleHeadersCollection : IEnumerable<VisibleHeader>
    {
        private readonly List<VisibleHeader> headers;

        internal VisibleHeadersCollection(List<VisibleHeader> headers)
        {
            this.headers = headers;
        }

        public VisibleHeader this[int index]
        {
            get { return headers[index]; }
        }

        public IEnumerator<VisibleHeader> GetEnumerator()
        {
            return headers.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A column header in view.
    /// </summary>
    public class VisibleHeader
    {
        internal VisibleHeader(ColumnHeader header)
        {
            Header = header;
        }

        public ColumnHeader Header { get; private set; }
    }
}
