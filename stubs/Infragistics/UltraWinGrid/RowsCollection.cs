// Stand-in for Infragistics.Win.UltraWinGrid.RowsCollection: the sibling rows of one band under one parent row (or the root).
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The rows over one bound list, in shown (sorted) order.
    /// </summary>
    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly List<UltraGridRow> rows = new List<UltraGridRow>();

        internal RowsCollection(UltraGridBase grid, UltraGridBand band, UltraGridRow parentRow, IList list)
        {
            Band = band;
            ParentRow = parentRow;
            List = list;
            if (list != null && band != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    rows.Add(new UltraGridRow(grid, band, list[i], i, this));
                }
                grid.SortRows(this);
            }
        }

        public UltraGridBand Band { get; private set; }

        public UltraGridRow ParentRow { get; private set; }

        internal IList List { get; private set; }

        internal List<UltraGridRow> InnerList
        {
            get { return rows; }
        }

        public int Count
        {
            get { return rows.Count; }
        }

        public UltraGridRow this[int index]
        {
            get { return rows[index]; }
        }

        public int IndexOf(UltraGridRow row)
        {
            return rows.IndexOf(row);
        }

        /// <summary>
        /// These rows and all their descendants, only those of <paramref name="band"/> when given; group-by rows are never made.
        /// </summary>
        public IEnumerable<UltraGridRow> GetRowEnumerator(GridRowType rowTypes, UltraGridBand band, UltraGridBand lowestLevelBand)
        {
            // rowTypes and lowestLevelBand are never read here: the walk takes every descendant
            // row at every depth, and only band filters what is returned.
            List<UltraGridRow> result = new List<UltraGridRow>();
            Collect(this, band, result);
            return result;
        }

        private static void Collect(RowsCollection collection, UltraGridBand band, List<UltraGridRow> result)
        {
            foreach (UltraGridRow row in collection.rows.ToArray())
            {
                if (band == null || row.Band == band)
                {
                    result.Add(row);
                }
                foreach (UltraGridChildBand childBand in row.ChildBands)
                {
                    Collect(childBand.Rows, band, result);
                }
            }
        }

        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            return ((IEnumerable<UltraGridRow>)rows.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
