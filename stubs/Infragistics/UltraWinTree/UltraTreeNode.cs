// Stand-in for Infragistics.Win.UltraWinTree.UltraTreeNode: a node of an UltraTree, shown by a WinForms TreeNode.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// A tree node: key, text, child nodes and its state. While its tree shows it, a WinForms TreeNode
    /// (<see cref="ViewNode"/>) draws it and follows its text, check state, expansion and visibility.
    /// </summary>
    public class UltraTreeNode : IDisposable, IComparable
    {
        private readonly TreeNodesCollection nodes;
        private string text;
        private bool visible = true;
        private bool expanded;
        private CheckState checkedState;
        private Override nodeOverride;

        public UltraTreeNode()
            : this(null, null)
        {
        }

        public UltraTreeNode(string key, string text)
        {
            Key = key;
            this.text = text;
            nodes = new TreeNodesCollection(this);
        }

        public string Key { get; set; }

        public string Text
        {
            get { return text ?? string.Empty; }
            set
            {
                text = value;
                if (ViewNode != null)
                {
                    ViewNode.Text = Text;
                }
            }
        }

        public object Tag { get; set; }

        public string ToolTipText { get; set; }

        public TreeNodesCollection Nodes
        {
            get { return nodes; }
        }

        public UltraTreeNode Parent { get; internal set; }

        /// <summary>
        /// The collection holding this node.
        /// </summary>
        public TreeNodesCollection ParentNodesCollection { get; internal set; }

        /// <summary>
        /// The tree showing the node; null until it is added under the tree.
        /// </summary>
        public UltraTree Control
        {
            get { return ParentNodesCollection == null ? null : ParentNodesCollection.Tree; }
        }

        public bool HasNodes
        {
            get { return nodes.Count > 0; }
        }

        public int Index
        {
            get { return ParentNodesCollection == null ? -1 : ParentNodesCollection.IndexOf(this); }
        }

        /// <summary>
        /// This node's own settings; unset ones come from the tree's.
        /// </summary>
        public Override Override
        {
            get { return nodeOverride ?? (nodeOverride = new Override()); }
            set { nodeOverride = value; }
        }

        public Appearance Appearance { get; set; } = new Appearance();

        /// <summary>
        /// Images drawn left of the text; the first one shows.
        /// </summary>
        public NodeImagesCollection LeftImages
        {
            get { return leftImages ?? (leftImages = new NodeImagesCollection()); }
        }
        private NodeImagesCollection leftImages;

        /// <summary>
        /// The image the node shows: its first left image, or its appearance's image.
        /// </summary>
        internal System.Drawing.Image ImageResolved
        {
            get
            {
                System.Drawing.Image image = leftImages != null && leftImages.Count > 0 ? leftImages[0] as System.Drawing.Image : null;
                return image ?? Appearance.ImageResolved;
            }
        }

        /// <summary>
        /// False hides the node (and its children) from the tree.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                {
                    return;
                }
                visible = value;
                UltraTree tree = Control;
                if (tree != null)
                {
                    tree.OnNodeVisibleChanged(this);
                }
            }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                if (ViewNode != null)
                {
                    if (value)
                    {
                        ViewNode.Expand();
                    }
                    else
                    {
                        ViewNode.Collapse();
                    }
                }
            }
        }

        /// <summary>
        /// The check box state; changing it raises the tree's AfterCheck.
        /// </summary>
        public CheckState CheckedState
        {
            get { return checkedState; }
            set
            {
                if (checkedState == value)
                {
                    return;
                }
                checkedState = value;
                UltraTree tree = Control;
                if (ViewNode != null && ViewNode.Checked != (value == CheckState.Checked))
                {
                    ViewNode.Checked = value == CheckState.Checked;
                }
                else if (tree != null)
                {
                    tree.RaiseAfterCheck(this);
                }
            }
        }

        /// <summary>
        /// Selecting a node raises the tree's BeforeSelect and AfterSelect.
        /// </summary>
        public bool Selected
        {
            get { return Control != null && Control.SelectedNodes.Contains(this); }
            set
            {
                UltraTree tree = Control;
                if (tree != null)
                {
                    tree.SelectNode(this, value);
                }
            }
        }

        public bool IsEditing
        {
            get { return ViewNode != null && ViewNode.IsEditing; }
        }

        internal TreeNode ViewNode { get; set; }

        internal bool IsDisposed { get; private set; }

        /// <summary>
        /// Starts editing the node's text.
        /// </summary>
        public void BeginEdit()
        {
            if (ViewNode != null)
            {
                ViewNode.BeginEdit();
            }
        }

        /// <summary>
        /// Ends editing the text, keeping it unless <paramref name="cancel"/>.
        /// </summary>
        public void EndEdit(bool cancel)
        {
            if (ViewNode != null && ViewNode.IsEditing)
            {
                ViewNode.EndEdit(cancel);
            }
        }

        /// <summary>
        /// Expands this node and its descendants (with OnlyNodesWithChildren, only those having children).
        /// </summary>
        public void ExpandAll(ExpandAllType expandType)
        {
            if (expandType == ExpandAllType.Always || HasNodes)
            {
                Expanded = true;
            }
            foreach (UltraTreeNode child in nodes)
            {
                child.ExpandAll(expandType);
            }
        }

        /// <summary>
        /// Orders nodes by their text.
        /// </summary>
        public int CompareTo(object obj)
        {
            UltraTreeNode other = obj as UltraTreeNode;
            return other == null ? 1 : string.Compare(Text, other.Text, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Releases the node; it is no longer shown.
        /// </summary>
        public virtual void Dispose()
        {
            IsDisposed = true;
            ViewNode = null;
        }

        internal bool LabelEditAllowed
        {
            get
            {
                for (UltraTreeNode node = this; node != null; node = node.Parent)
                {
                    if (node.nodeOverride != null && node.nodeOverride.LabelEdit != DefaultableBoolean.Default)
                    {
                        return node.nodeOverride.LabelEdit == DefaultableBoolean.True;
                    }
                }
                return Control != null && Control.Override.LabelEdit == DefaultableBoolean.True;
            }
        }

        internal void SetExpandedQuietly(bool value)
        {
            expanded = value;
        }

        internal void SetCheckedQuietly(CheckState value)
        {
            checkedState = value;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// Images of a node (Image objects or image list indexes).
    /// </summary>
    public class NodeImagesCollection : System.Collections.ObjectModel.Collection<object>
    {
    }
}
