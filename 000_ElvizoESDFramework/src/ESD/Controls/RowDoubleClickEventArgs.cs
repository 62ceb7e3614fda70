using System;
using Infragistics.Win.UltraWinGrid;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// Tells which row of a <see cref="Grid"/> was double-clicked.
    /// </summary>
    public class RowDoubleClickEventArgs : EventArgs
    {
        private readonly UltraGridRow row;

        public RowDoubleClickEventArgs(UltraGridRow row)
        {
            this.row = row;
        }

        /// <summary>
        /// The index of the row's item in the grid's data source.
        /// </summary>
        public int RowIndex
        {
            get { return row.ListIndex; }
        }
    }
}
