/*
 * Orders explorer tree items for sorting. Nulls come first, and folder items come before dataflow
 * and process flow items. Two items of the same kind are equal when their Text matches; otherwise
 * Comparer.Default orders the items themselves. An object that is neither kind compares equal to
 * anything non-null.
 */
using System.Collections;
using Infragistics.Win.UltraWinTree;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public class ServerExplorerTreeSortComparer : IComparer
    {
        #region Fields

        /// <summary>
        /// Reassigned to Comparer.Default on each comparison that needs it; it carries nothing
        /// between calls.
        /// </summary>
        private Comparer theComparer;

        #endregion
        #region Constructor

        public ServerExplorerTreeSortComparer()
        {
        }
        #endregion

        #region IComparer Implementation

        public int Compare(object x, object y)
        {
            int retValue = 0;

            if (x == null && y == null) // both null, then equal
                retValue = 0;
            else if (x == null) // only x is null, so x is less
                retValue = -1;
            else if (y == null) // only y is null, so x is greater
                retValue = 1;
            else if (this.IsFolderItem(x) || this.IsNonFolderItem(x))
            {
                // When x is a known kind but y is not, no branch sets retValue, so the pair is
                // reported as equal (0).
                if (this.IsFolderItem(y) || this.IsNonFolderItem(y))
                {
                    if (this.IsFolderItem(x) && this.IsFolderItem(y))
                    {
                        AbstractExplorerItem xItem = (AbstractExplorerItem)x;
                        AbstractExplorerItem yItem = (AbstractExplorerItem)y;

                        if (xItem.Text == yItem.Text) // if the two string are the same, then the tree items are same
                            retValue = 0;
                        else
                        {
                            // Comparer.Default is given the item objects, not their Text strings,
                            // so differing names are ordered by how the items compare. It throws
                            // ArgumentException if neither item implements IComparable.
                            theComparer = Comparer.Default;
                            retValue = theComparer.Compare(x, y);
                        }

                    }
                    else if (this.IsNonFolderItem(x) && this.IsNonFolderItem(y))
                    {
                        AbstractExplorerItem xItem = (AbstractExplorerItem)x;
                        AbstractExplorerItem yItem = (AbstractExplorerItem)y;

                        if (xItem.Text == yItem.Text) // if the two string are the same, then the tree items are same
                            retValue = 0;
                        else
                        {
                            theComparer = Comparer.Default;
                            retValue = theComparer.Compare(x, y);
                        }

                    }
                    else if (this.IsFolderItem(x) && this.IsNonFolderItem(y))
                    {
                        // With mixed kinds a folder always sorts first: Compare(folder, dataflow)
                        // gives -1 and Compare(dataflow, folder) gives 1.
                        retValue = -1;
                    }
                    else if (this.IsNonFolderItem(x) && this.IsFolderItem(y))
                    {
                        retValue = 1;
                    }
                }
            }

            return retValue;
        }

        #endregion

        #region Private Methods

        private bool IsNonFolderItem(object item)
        {
            return ((item is DataflowNodeItem) || (item is ProcessFlowNodeItem));
        }

        private bool IsFolderItem(object item)
        {
            return (item is FolderNodeItem);
        }

        #endregion

    }
}
