using System.Windows.Forms;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The outline of the flow in the active editor: its nodes by name, kept current by the
    /// document events the dataflow controller raises.
    /// </summary>
    public class DocumentTreeControl : UserControl
    {
        private readonly TreeView tree = new TreeView();
        private readonly EventHelper eventHelper;

        public DocumentTreeControl(IEventMediator eventMediator)
        {
            tree.Dock = DockStyle.Fill;
            tree.Sorted = true;
            Controls.Add(tree);

            eventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(UpdateDocumentTreeEvent), OnUpdateDocumentTree),
                new EventSubscription(typeof(DocumentNodeAddedEvent), OnDocumentNodeAdded),
                new EventSubscription(typeof(DocumentNodeDeletedEvent), OnDocumentNodeDeleted),
                new EventSubscription(typeof(DocumentNodeRenamedEvent), OnDocumentNodeRenamed),
                new EventSubscription(typeof(DocumentTreeClearEvent), e => tree.Nodes.Clear())
            });
            eventHelper.EventMediator = eventMediator;
        }

        /// <summary>
        /// The outline's nodes, keyed and labelled by node name.
        /// </summary>
        public TreeView Tree
        {
            get { return tree; }
        }

        private void OnUpdateDocumentTree(IApplicationEvent applicationEvent)
        {
            UpdateDocumentTreeEvent update = (UpdateDocumentTreeEvent)applicationEvent;
            var controller = update.Controller ?? (update.EditingContext != null ? update.EditingContext.DataflowController : null);
            if (controller == null || controller.Dataflow == null)
            {
                return;
            }
            tree.BeginUpdate();
            tree.Nodes.Clear();
            foreach (IDataflowNode node in controller.Dataflow.Structure.Nodes)
            {
                tree.Nodes.Add(node.Name, node.Name);
            }
            tree.EndUpdate();
        }

        private void OnDocumentNodeAdded(IApplicationEvent applicationEvent)
        {
            IViewable node = ((DocumentNodeAddedEvent)applicationEvent).ActiveNode;
            if (node != null && !tree.Nodes.ContainsKey(node.Name))
            {
                tree.Nodes.Add(node.Name, node.Name);
            }
        }

        private void OnDocumentNodeDeleted(IApplicationEvent applicationEvent)
        {
            var node = ((DocumentNodeDeletedEvent)applicationEvent).ActiveNode;
            if (node != null)
            {
                tree.Nodes.RemoveByKey(node.Name);
            }
        }

        private void OnDocumentNodeRenamed(IApplicationEvent applicationEvent)
        {
            DocumentNodeRenamedEvent renamed = (DocumentNodeRenamedEvent)applicationEvent;
            TreeNode[] found = tree.Nodes.Find(renamed.OldName ?? string.Empty, false);
            foreach (TreeNode node in found)
            {
                node.Name = renamed.NewName;
                node.Text = renamed.NewName;
            }
        }
    }
}
