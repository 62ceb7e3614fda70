using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's list: a one-column grid of texts, laid out like the program's other grids.
    /// </summary>
    public class ListBox : UltraGrid
    {
        private const string ItemColumn = "Item";

        private readonly DataTable items = new DataTable("Items");

        public ListBox()
        {
            items.Columns.Add(ItemColumn, typeof(string));
            DataSource = items.DefaultView;
        }

        /// <summary>
        /// Adds an item at the end of the list, or at its place when the list is sorted.
        /// </summary>
        public void AddItem(string item)
        {
            items.Rows.Add(item);
        }

        /// <summary>
        /// Removes every item.
        /// </summary>
        public void Clear()
        {
            items.Rows.Clear();
        }

        /// <summary>
        /// Keeps the items in the given order; <see cref="SortOrder.None"/> keeps them as added.
        /// </summary>
        public void Sort(SortOrder order)
        {
            switch (order)
            {
                case SortOrder.Ascending:
                    items.DefaultView.Sort = ItemColumn + " ASC";
                    break;
                case SortOrder.Descending:
                    items.DefaultView.Sort = ItemColumn + " DESC";
                    break;
                default:
                    items.DefaultView.Sort = string.Empty;
                    break;
            }
        }
    }
}
