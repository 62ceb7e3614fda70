// Stand-in for the Infragistics.Win.UltraWinTree event arguments, handler types and the node UI element.
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// A node an action happened on.
    /// </summary>
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

    /// <summary>
    /// A node an action is about to happen on; Cancel stops it.
    /// </summary>
    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);

    /// <summary>
    /// The nodes now selected.
    /// </summary>
    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections)
        {
            NewSelections = newSelections;
        }

        public SelectedNodesCollection NewSelections { get; private set; }
    }

    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);

    /// <summary>
    /// The nodes about to be selected; Cancel keeps the old selection.
    /// </summary>
    public class BeforeSelectEventArgs : CancelEventArgs
    {
        public BeforeSelectEventArgs(SelectedNodesCollection newSelections)
        {
            NewSelections = newSelections;
        }

        public SelectedNodesCollection NewSelections { get; private set; }
    }

    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);

    /// <summary>
    /// A label edit to check: setting StayInEditMode keeps editing, Cancel reverts to the original text.
    /// </summary>
    public class ValidateLabelEditEventArgs : CancelEventArgs
    {
        public ValidateLabelEditEventArgs(UltraTreeNode node, string labelEditText, string originalText)
        {
            Node = node;
            LabelEditText = labelEditText;
            OriginalText = originalText;
        }

        public UltraTreeNode Node { get; private set; }

        public string LabelEditText { get; set; }

        public string OriginalText { get; private set; }

        public bool StayInEditMode { get; set; }
    }

    public delegate void ValidateLabelEditEventHandler(object sender, ValidateLabelEditEventArgs e);

    /// <summary>
    /// The drawn part of a node; its context is the node.
    /// </summary>
    public class TreeNodeUIElement : UIElement
    {
        public TreeNodeUIElement(UIElement parent, UltraTreeNode node)
            : base(parent)
        {
            PrimaryContext = node;
        }

        public UltraTreeNode Node
        {
            get { return (UltraTreeNode)PrimaryContext; }
        }
    }
}
