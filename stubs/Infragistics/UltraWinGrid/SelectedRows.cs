// Stand-in for Infragistics.Win.UltraWinGrid.Selected: what the user selected in a grid.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The grid's selection.
    /// </summary>
    public class SelectedRows
    {
        private readonly UltraGridBase grid;

        internal SelectedRows(UltraGridBase grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// The selected rows, in shown order.
        /// </summary>
        public SelectedRowsCollection Rows
        {
            get { return new SelectedRowsCollection(grid, grid.GetSelectedRows()); }
        }
    }

    /// <summary>
    /// A snapshot of the selected rows.
    /// </summary>
    public class SelectedRowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGridBase grid;
        private readonly List<UltraGridRow> rows;

        internal SelectedRowsCollection(UltraGridBase grid, List<UltraGridRow> rows)
        {
            this.grid = grid;
            this.rows = rows;
        }

        public int Count
        {
            get { return rows.Count; }
        }

        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
