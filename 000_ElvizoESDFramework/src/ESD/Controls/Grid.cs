using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's data grid. Besides the grid's own events it tells when a data row is
    /// double-clicked.
    /// </summary>
    public class Grid : UltraGrid
    {
        /// <summary>
        /// Handles a double-click on a row.
        /// </summary>
        public delegate void RowDoubleClickedEventHandler(object sender, RowDoubleClickEventArgs e);

        /// <summary>
        /// Raised when the user double-clicks a row (its cells or its selector), not a header or
        /// empty space.
        /// </summary>
        public event RowDoubleClickedEventHandler RowDoubleClicked;

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (e.Button != MouseButtons.Left || RowDoubleClicked == null)
            {
                return;
            }

            UIElement element = DisplayLayout.UIElement.ElementFromPoint(e.Location);
            var row = element == null ? null : element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
            if (row != null)
            {
                RowDoubleClicked(this, new RowDoubleClickEventArgs(row));
            }
        }
    }
}
