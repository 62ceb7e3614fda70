// Stand-in for Infragistics.Win.UltraWinTree.UltraTree: the tree control, drawn by a WinForms TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// A tree of <see cref="UltraTreeNode"/>s drawn by a WinForms TreeView: hidden nodes are left out, sorted trees
    /// keep siblings in order, Ctrl+click adds to the selection when the selection type is extended, and label
    /// edits, checks, collapses and selections raise the tree's events with the nodes.
    /// </summary>
    public class UltraTree : Control, ISupportInitialize
    {
        private readonly TreeView view;
        private readonly TreeNodesCollection nodes;
        private readonly List<UltraTreeNode> selection = new List<UltraTreeNode>();
        private Override treeOverride;
        private UltraTreeNode hoverNode;
        private bool updatingView;
        private bool programmaticSelect;
        private int initCount;

        public UltraTree()
        {
            nodes = new TreeNodesCollection(this);
            treeOverride = new Override { Tree = this };
            view = new TreeView
            {
                Dock = DockStyle.Fill,
                HideSelection = false,
                LabelEdit = true,
                BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D
            };
            view.BeforeSelect += OnViewBeforeSelect;
            view.AfterSelect += OnViewAfterSelect;
            view.BeforeLabelEdit += OnViewBeforeLabelEdit;
            view.AfterLabelEdit += OnViewAfterLabelEdit;
            view.AfterCheck += OnViewAfterCheck;
            view.BeforeCollapse += OnViewBeforeCollapse;
            view.AfterCollapse += (s, e) => SetExpanded(e.Node, false);
            view.AfterExpand += (s, e) => SetExpanded(e.Node, true);
            view.MouseMove += OnViewMouseMove;
            view.MouseLeave += (s, e) => { SetHoverNode(null); OnMouseLeave(e); };
            view.MouseDown += OnViewMouseDown;
            view.MouseUp += (s, e) => OnMouseUp(e);
            view.MouseClick += (s, e) => OnMouseClick(e);
            view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            view.MouseEnter += (s, e) => OnMouseEnter(e);
            view.Click += (s, e) => OnClick(e);
            view.DoubleClick += (s, e) => OnDoubleClick(e);
            view.KeyDown += (s, e) => OnKeyDown(e);
            view.KeyUp += (s, e) => OnKeyUp(e);
            view.KeyPress += (s, e) => OnKeyPress(e);
            view.DragOver += (s, e) => OnDragOver(e);
            view.DragDrop += (s, e) => OnDragDrop(e);
            view.DragEnter += (s, e) => OnDragEnter(e);
            view.DragLeave += (s, e) => OnDragLeave(e);
            Controls.Add(view);
        }

        #region events

        public event AfterNodeSelectEventHandler AfterSelect;
        public event BeforeNodeSelectEventHandler BeforeSelect;
        public event BeforeNodeChangedEventHandler BeforeLabelEdit;
        public event ValidateLabelEditEventHandler ValidateLabelEdit;
        public event AfterNodeChangedEventHandler AfterCheck;
        public event BeforeNodeChangedEventHandler BeforeCollapse;
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;

        #endregion

        #region properties

        public TreeNodesCollection Nodes
        {
            get { return nodes; }
        }

        /// <summary>
        /// The tree-wide settings; nodes take those they do not set themselves.
        /// </summary>
        public Override Override
        {
            get { return treeOverride; }
            set
            {
                treeOverride = value ?? new Override();
                treeOverride.Tree = this;
                RebuildView();
            }
        }

        /// <summary>
        /// The focused node; setting it selects it.
        /// </summary>
        public UltraTreeNode ActiveNode
        {
            get { return view.SelectedNode == null ? null : view.SelectedNode.Tag as UltraTreeNode; }
            set
            {
                if (value == null)
                {
                    view.SelectedNode = null;
                    return;
                }
                SelectNode(value, true);
            }
        }

        public SelectedNodesCollection SelectedNodes
        {
            get { return new SelectedNodesCollection(selection.Where(n => !n.IsDisposed && n.Control == this)); }
        }

        public bool HideSelection
        {
            get { return view.HideSelection; }
            set { view.HideSelection = value; }
        }

        public bool ShowRootLines
        {
            get { return view.ShowRootLines; }
            set { view.ShowRootLines = value; }
        }

        /// <summary>
        /// The stub only uses this value as the image list's TransparentColor. That list is created
        /// the first time a node with an image is drawn, so setting this value afterwards does not
        /// change the list.
        /// </summary>
        public Color ImageTransparentColor { get; set; }

        /// <summary>
        /// This value is stored only, and nothing in this stub reads it. In the Infragistics tree,
        /// ViewStyle changes how nodes are laid out and drawn.
        /// </summary>
        public ViewStyle ViewStyle { get; set; }

        /// <summary>
        /// UseFlatMode and UseOsThemes are stored only, and nothing in this stub reads them. In the
        /// Infragistics tree, they change how the control is rendered.
        /// </summary>
        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set
            {
                base.AllowDrop = value;
                view.AllowDrop = value;
            }
        }

        #endregion

        #region methods

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0 && --initCount == 0)
            {
                RebuildView();
            }
        }

        /// <summary>
        /// The node at a point of the tree's client area, or null.
        /// </summary>
        public UltraTreeNode GetNodeFromPoint(int x, int y)
        {
            TreeNode viewNode = view.GetNodeAt(x, y);
            return viewNode == null ? null : viewNode.Tag as UltraTreeNode;
        }

        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            return GetNodeFromPoint(point.X, point.Y);
        }

        public void ExpandAll()
        {
            foreach (UltraTreeNode node in nodes)
            {
                node.ExpandAll(ExpandAllType.Always);
            }
        }

        #endregion

        #region view

        /// <summary>
        /// Draws all nodes again from the node tree.
        /// </summary>
        internal void RebuildView()
        {
            if (initCount > 0)
            {
                return;
            }
            // The WinForms TreeView draws only two-state check boxes. Under CheckBoxTriState, an
            // Indeterminate node shows unchecked here, and a click gives only Checked or
            // Unchecked. The Infragistics tree shows the third state.
            view.CheckBoxes = treeOverride.NodeStyle == NodeStyle.CheckBox || treeOverride.NodeStyle == NodeStyle.CheckBoxTriState;
            updatingView = true;
            view.BeginUpdate();
            try
            {
                foreach (UltraTreeNode node in AllNodes(nodes))
                {
                    node.ViewNode = null;
                }
                view.Nodes.Clear();
                foreach (UltraTreeNode node in Ordered(nodes))
                {
                    if (node.Visible)
                    {
                        view.Nodes.Add(CreateViewNode(node));
                    }
                }
                ExpandViewNodes(nodes);
                TreeNode focused = selection.Count > 0 ? selection[selection.Count - 1].ViewNode : null;
                if (focused != null)
                {
                    view.SelectedNode = focused;
                }
                PaintSelection();
            }
            finally
            {
                view.EndUpdate();
                updatingView = false;
            }
        }

        private void ExpandViewNodes(IEnumerable<UltraTreeNode> level)
        {
            foreach (UltraTreeNode node in level)
            {
                if (node.ViewNode != null)
                {
                    if (node.Expanded)
                    {
                        node.ViewNode.Expand();
                    }
                    ExpandViewNodes(node.Nodes);
                }
            }
        }

        private TreeNode CreateViewNode(UltraTreeNode node)
        {
            TreeNode viewNode = new TreeNode(node.Text)
            {
                Tag = node,
                Name = node.Key ?? string.Empty,
                Checked = node.CheckedState == CheckState.Checked,
                ToolTipText = node.ToolTipText
            };
            Image image = node.ImageResolved;
            if (image != null)
            {
                if (view.ImageList == null)
                {
                    view.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16), TransparentColor = ImageTransparentColor };
                }
                string imageKey = "img" + image.GetHashCode();
                if (!view.ImageList.Images.ContainsKey(imageKey))
                {
                    view.ImageList.Images.Add(imageKey, image);
                }
                viewNode.ImageKey = imageKey;
                viewNode.SelectedImageKey = imageKey;
            }
            // Of the node's appearance, only ForeColor is drawn in this stub. The Infragistics
            // tree also applies the appearance's other settings, such as back color and font.
            if (!node.Appearance.ForeColor.IsEmpty)
            {
                viewNode.ForeColor = node.Appearance.ForeColor;
            }
            node.ViewNode = viewNode;
            foreach (UltraTreeNode child in Ordered(node.Nodes))
            {
                if (child.Visible)
                {
                    viewNode.Nodes.Add(CreateViewNode(child));
                }
            }
            return viewNode;
        }

        /// <summary>
        /// Sibling nodes in shown order: sorted when the tree sorts, as added otherwise.
        /// </summary>
        private IEnumerable<UltraTreeNode> Ordered(TreeNodesCollection siblings)
        {
            if (treeOverride.Sort != SortType.Ascending && treeOverride.Sort != SortType.Descending)
            {
                return siblings;
            }
            IComparer comparer = treeOverride.SortComparer;
            Comparison<UltraTreeNode> compare = comparer != null
                ? (Comparison<UltraTreeNode>)((a, b) => comparer.Compare(a, b))
                : (a, b) => string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase);
            // OrderBy is stable, so equal nodes keep the order they were added in.
            List<UltraTreeNode> ordered = siblings.OrderBy(n => n, Comparer<UltraTreeNode>.Create(compare)).ToList();
            if (treeOverride.Sort == SortType.Descending)
            {
                ordered.Reverse();
            }
            return ordered;
        }

        private static IEnumerable<UltraTreeNode> AllNodes(IEnumerable<UltraTreeNode> level)
        {
            foreach (UltraTreeNode node in level)
            {
                yield return node;
                foreach (UltraTreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Shows a node just added (with its children) at its place among its shown siblings.
        /// </summary>
        internal void OnNodeAdded(UltraTreeNode node)
        {
            if (initCount > 0 || !node.Visible)
            {
                return;
            }
            TreeNodeCollection target = node.Parent == null ? view.Nodes : node.Parent.ViewNode == null ? null : node.Parent.ViewNode.Nodes;
            if (target == null)
            {
                return;
            }
            int index = 0;
            foreach (UltraTreeNode sibling in Ordered(node.ParentNodesCollection))
            {
                if (sibling == node)
                {
                    break;
                }
                if (sibling.ViewNode != null)
                {
                    index++;
                }
            }
            updatingView = true;
            try
            {
                target.Insert(Math.Min(index, target.Count), CreateViewNode(node));
                ExpandViewNodes(new[] { node });
                if (node.Parent != null && node.Parent.Expanded && node.Parent.ViewNode != null)
                {
                    node.Parent.ViewNode.Expand();
                }
            }
            finally
            {
                updatingView = false;
            }
        }

        /// <summary>
        /// Takes a removed node (and its children) off the view and the selection.
        /// </summary>
        internal void OnNodeRemoved(UltraTreeNode node)
        {
            foreach (UltraTreeNode removed in AllNodes(new[] { node }).ToList())
            {
                selection.Remove(removed);
                if (removed == hoverNode)
                {
                    hoverNode = null;
                }
            }
            if (node.ViewNode != null)
            {
                updatingView = true;
                try
                {
                    node.ViewNode.Remove();
                }
                finally
                {
                    updatingView = false;
                }
            }
            foreach (UltraTreeNode removed in AllNodes(new[] { node }))
            {
                removed.ViewNode = null;
            }
        }

        internal void OnNodeVisibleChanged(UltraTreeNode node)
        {
            if (node.Visible)
            {
                if (node.Parent == null || node.Parent.ViewNode != null)
                {
                    OnNodeAdded(node);
                }
            }
            else
            {
                if (node.ViewNode != null)
                {
                    updatingView = true;
                    try
                    {
                        node.ViewNode.Remove();
                    }
                    finally
                    {
                        updatingView = false;
                    }
                }
                foreach (UltraTreeNode hidden in AllNodes(new[] { node }))
                {
                    hidden.ViewNode = null;
                }
            }
        }

        private void SetExpanded(TreeNode viewNode, bool expanded)
        {
            UltraTreeNode node = viewNode.Tag as UltraTreeNode;
            if (node == null)
            {
                return;
            }
            node.SetExpandedQuietly(expanded);
        }

        /// <summary>
        /// Marks the selected nodes other than the focused one, which the TreeView marks itself.
        /// </summary>
        private void PaintSelection()
        {
            foreach (UltraTreeNode node in AllNodes(nodes))
            {
                if (node.ViewNode == null)
                {
                    continue;
                }
                bool marked = selection.Contains(node) && node.ViewNode != view.SelectedNode;
                node.ViewNode.BackColor = marked ? SystemColors.Highlight : Color.Empty;
                node.ViewNode.ForeColor = marked ? SystemColors.HighlightText : node.Appearance.ForeColor;
            }
        }

        #endregion

        #region selection

        /// <summary>
        /// Selects (or deselects) a node: BeforeSelect may cancel, AfterSelect follows.
        /// </summary>
        internal void SelectNode(UltraTreeNode node, bool select)
        {
            if (!select)
            {
                if (selection.Remove(node))
                {
                    PaintSelection();
                    AfterSelect?.Invoke(this, new SelectEventArgs(SelectedNodes));
                }
                return;
            }
            if (node.ViewNode != null && view.IsHandleCreated)
            {
                if (view.SelectedNode == node.ViewNode)
                {
                    if (selection.Count != 1 || selection[0] != node)
                    {
                        ApplySelection(new List<UltraTreeNode> { node });
                    }
                    return;
                }
                programmaticSelect = true;
                try
                {
                    view.SelectedNode = node.ViewNode;
                }
                finally
                {
                    programmaticSelect = false;
                }
                return;
            }
            List<UltraTreeNode> newSelection = new List<UltraTreeNode> { node };
            BeforeSelectEventArgs before = new BeforeSelectEventArgs(new SelectedNodesCollection(newSelection));
            BeforeSelect?.Invoke(this, before);
            if (before.Cancel)
            {
                return;
            }
            if (node.ViewNode != null)
            {
                updatingView = true;
                try
                {
                    view.SelectedNode = node.ViewNode;
                }
                finally
                {
                    updatingView = false;
                }
            }
            ApplySelection(newSelection);
        }

        private void ApplySelection(List<UltraTreeNode> newSelection)
        {
            selection.Clear();
            selection.AddRange(newSelection);
            PaintSelection();
            AfterSelect?.Invoke(this, new SelectEventArgs(SelectedNodes));
        }

        private List<UltraTreeNode> pendingSelection;

        private void OnViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (updatingView)
            {
                return;
            }
            UltraTreeNode node = e.Node == null ? null : e.Node.Tag as UltraTreeNode;
            if (node == null)
            {
                return;
            }
            SelectType type = treeOverride.SelectionType;
            // Only Ctrl extends the selection in this stub. A Shift+click selects just the clicked
            // node, while the Infragistics tree selects a range of nodes under its extended
            // selection types.
            bool extend = !programmaticSelect && (ModifierKeys & Keys.Control) != 0
                          && (type == SelectType.Extended || type == SelectType.ExtendedAutoDrag || type == SelectType.Default);
            List<UltraTreeNode> newSelection = extend ? selection.Where(n => n != node).ToList() : new List<UltraTreeNode>();
            newSelection.Add(node);
            BeforeSelectEventArgs before = new BeforeSelectEventArgs(new SelectedNodesCollection(newSelection));
            BeforeSelect?.Invoke(this, before);
            if (before.Cancel)
            {
                e.Cancel = true;
                pendingSelection = null;
                return;
            }
            pendingSelection = newSelection;
        }

        private void OnViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (updatingView)
            {
                return;
            }
            UltraTreeNode node = e.Node == null ? null : e.Node.Tag as UltraTreeNode;
            List<UltraTreeNode> newSelection = pendingSelection ?? (node == null ? new List<UltraTreeNode>() : new List<UltraTreeNode> { node });
            pendingSelection = null;
            ApplySelection(newSelection);
        }

        #endregion

        #region editing, checking, collapsing

        private void OnViewBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            UltraTreeNode node = e.Node.Tag as UltraTreeNode;
            if (node == null || !node.LabelEditAllowed)
            {
                e.CancelEdit = true;
                return;
            }
            CancelableNodeEventArgs args = new CancelableNodeEventArgs(node);
            BeforeLabelEdit?.Invoke(this, args);
            e.CancelEdit = args.Cancel;
        }

        /// <summary>
        /// Checks the edited text through ValidateLabelEdit, the node's own text when the edit ended with no new
        /// label (Escape, or no change); the node takes the text unless the handler keeps editing or cancels.
        /// </summary>
        private void OnViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            UltraTreeNode node = e.Node.Tag as UltraTreeNode;
            // The view never keeps the text itself; the node sets it so both stay the same.
            e.CancelEdit = true;
            if (node == null)
            {
                return;
            }
            string original = node.Text;
            ValidateLabelEditEventArgs args = new ValidateLabelEditEventArgs(node, e.Label ?? original, original);
            ValidateLabelEdit?.Invoke(this, args);
            if (args.StayInEditMode)
            {
                TreeNode viewNode = e.Node;
                BeginInvoke((MethodInvoker)delegate
                {
                    if (viewNode.TreeView != null)
                    {
                        viewNode.BeginEdit();
                    }
                });
                return;
            }
            if (args.Cancel)
            {
                return;
            }
            if (node.Text == original)
            {
                node.Text = args.LabelEditText;
            }
            else if (node.ViewNode != null)
            {
                TreeNode viewNode = node.ViewNode;
                string text = node.Text;
                BeginInvoke((MethodInvoker)delegate { viewNode.Text = text; });
            }
        }

        private void OnViewAfterCheck(object sender, TreeViewEventArgs e)
        {
            UltraTreeNode node = e.Node.Tag as UltraTreeNode;
            if (node == null || updatingView)
            {
                return;
            }
            node.SetCheckedQuietly(e.Node.Checked ? CheckState.Checked : CheckState.Unchecked);
            RaiseAfterCheck(node);
        }

        internal void RaiseAfterCheck(UltraTreeNode node)
        {
            AfterCheck?.Invoke(this, new NodeEventArgs(node));
        }

        private void OnViewBeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            UltraTreeNode node = e.Node.Tag as UltraTreeNode;
            if (node == null || updatingView)
            {
                return;
            }
            CancelableNodeEventArgs args = new CancelableNodeEventArgs(node);
            BeforeCollapse?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        #endregion

        #region mouse

        /// <summary>
        /// Selects a node pressed with the left button at once, as the tree does, so that a drag started from it
        /// carries it: the TreeView selects only when the button is let go, which a drag never reaches. A node
        /// already selected stays as it is, so a drag carries the whole selection.
        /// </summary>
        private void OnViewMouseDown(object sender, MouseEventArgs e)
        {
            TreeViewHitTestInfo hit = view.HitTest(e.X, e.Y);
            if (e.Button == MouseButtons.Left && (hit.Location == TreeViewHitTestLocations.Label || hit.Location == TreeViewHitTestLocations.Image)
                && !selection.Contains(hit.Node.Tag as UltraTreeNode))
            {
                view.SelectedNode = hit.Node;
            }
            OnMouseDown(e);
        }

        private void OnViewMouseMove(object sender, MouseEventArgs e)
        {
            SetHoverNode(GetNodeFromPoint(e.X, e.Y));
            // The TreeView opens the label edit as soon as the focused node is pressed; moving with the button held
            // drags the node instead, so the edit ends first, as leaving it does.
            if (e.Button == MouseButtons.Left && view.SelectedNode != null && view.SelectedNode.IsEditing)
            {
                view.SelectedNode.EndEdit(false);
            }
            OnMouseMove(e);
        }

        /// <summary>
        /// Raises MouseLeaveElement for the node the mouse left and MouseEnterElement for the one it entered.
        /// </summary>
        private void SetHoverNode(UltraTreeNode node)
        {
            if (node == hoverNode)
            {
                return;
            }
            if (hoverNode != null)
            {
                MouseLeaveElement?.Invoke(this, new UIElementEventArgs(new TreeNodeUIElement(null, hoverNode)));
            }
            hoverNode = node;
            if (node != null)
            {
                MouseEnterElement?.Invoke(this, new UIElementEventArgs(new TreeNodeUIElement(null, node)));
            }
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            view.ContextMenuStrip = ContextMenuStrip;
        }

        #endregion
    }
}
