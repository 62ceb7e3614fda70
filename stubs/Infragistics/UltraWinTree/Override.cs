// Stand-in for Infragistics.Win.UltraWinTree.Override: behaviour settings of a whole tree or one node.
using System.Collections;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// Settings a node takes unless it sets its own: label editing, check boxes, selection and sorting.
    /// </summary>
    public class Override
    {
        private SortType sort;
        private IComparer sortComparer;
        private NodeStyle nodeStyle;

        internal UltraTree Tree { get; set; }

        public DefaultableBoolean LabelEdit { get; set; }

        public NodeStyle NodeStyle
        {
            get { return nodeStyle; }
            set { nodeStyle = value; Changed(); }
        }

        public SelectType SelectionType { get; set; }

        public ShowExpansionIndicator ShowExpansionIndicator { get; set; }

        /// <summary>
        /// Ascending or Descending keeps sibling nodes sorted, by <see cref="SortComparer"/> or by text.
        /// </summary>
        public SortType Sort
        {
            get { return sort; }
            set { sort = value; Changed(); }
        }

        public IComparer SortComparer
        {
            get { return sortComparer; }
            set { sortComparer = value; Changed(); }
        }

        private void Changed()
        {
            if (Tree != null)
            {
                Tree.RebuildView();
            }
        }
    }
}
