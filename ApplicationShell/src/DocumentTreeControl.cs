/*
 * Keeps a sorted outline of the node and report names of the flow on screen. It rebuilds the whole
 * list when the mediator delivers an update event, and patches single entries on add, delete and
 * rename events. Embedded-tree updates and embedded-flow conversions turn into a full rebuild for
 * their controller. Each tree node uses the node's name as both its key and its label, so adding,
 * removing and renaming all go by name.
 */
using System.Linq;
using System.Windows.Forms;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The outline of the flow the active editor shows: its nodes and reports by name, kept
    /// current by the document events the dataflow controller raises.
    /// </summary>
    public class DocumentTreeControl : UserControl
    {
        private readonly TreeView tree = new TreeView();
        private readonly EventHelper eventHelper;
        /// <summary>
        /// The controller last drawn into the outline; it is null until the first rebuild, and a
        /// clear event leaves it set.
        /// </summary>
        private Common.Applications.Dataflows.Editing.DataflowController shown;

        public DocumentTreeControl(IEventMediator eventMediator)
        {
            tree.Dock = DockStyle.Fill;
            // Sorting lists the entries alphabetically rather than in flow order.
            tree.Sorted = true;
            Controls.Add(tree);

            // An embedded-tree update is rewrapped as a plain document-tree update for the same
            // controller, so both take one rebuild path.
            eventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(UpdateDocumentTreeEvent), OnUpdateDocumentTree),
                new EventSubscription(typeof(UpdateEmbeddedTreeEvent), e => OnUpdateDocumentTree(new UpdateDocumentTreeEvent(((UpdateEmbeddedTreeEvent)e).Controller))),
                new EventSubscription(typeof(EmbeddedFlowConvertedEvent), OnEmbeddedFlowConverted),
                new EventSubscription(typeof(DocumentNodeAddedEvent), OnDocumentNodeAdded),
                new EventSubscription(typeof(DocumentNodeDeletedEvent), OnDocumentNodeDeleted),
                new EventSubscription(typeof(DocumentNodeRenamedEvent), OnDocumentNodeRenamed),
                new EventSubscription(typeof(Elvizo.ESD.Dataflows.Events.DataflowNodeRenamedEvent), OnDataflowNodeRenamed),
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
            // An event that names no controller falls back to the editing context's selected flow;
            // if neither gives one, the outline is left unchanged.
            var controller = update.Controller ?? (update.EditingContext != null ? update.EditingContext.GetSelectedFlowController() : null);
            // A flow that is not on screen, such as one being built for an embedded flow, leaves
            // the outline as it is.
            if (controller == null || controller.Dataflow == null || controller.Canvas == null || controller.Canvas.Parent == null)
            {
                return;
            }
            shown = controller;
            // Redrawing is held off while the list is cleared and refilled, so the tree repaints
            // once.
            tree.BeginUpdate();
            tree.Nodes.Clear();
            // Stage and report nodes go into one flat list, with no duplicate check; two nodes
            // sharing a name give two entries, and a later rename updates both.
            foreach (IDataflowNode node in controller.Dataflow.Structure.Nodes.Concat(controller.Dataflow.Reports.Nodes))
            {
                tree.Nodes.Add(node.Name, node.Name);
            }
            tree.EndUpdate();
        }

        /// <summary>
        /// Stages grouped into an embedded flow or ungrouped out of one change the flow shown.
        /// </summary>
        private void OnEmbeddedFlowConverted(IApplicationEvent applicationEvent)
        {
            // Only a conversion on the shown controller's canvas triggers a rebuild; events for
            // other canvases are ignored.
            if (shown != null && shown.Canvas.ID == ((EmbeddedFlowConvertedEvent)applicationEvent).CanvasId)
            {
                OnUpdateDocumentTree(new UpdateDocumentTreeEvent(shown));
            }
        }

        private void OnDocumentNodeAdded(IApplicationEvent applicationEvent)
        {
            IViewable node = ((DocumentNodeAddedEvent)applicationEvent).ActiveNode;
            // The key check keeps a node that is already listed, for instance after a rebuild,
            // from appearing twice.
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
                // RemoveByKey does nothing when no entry has that name.
                tree.Nodes.RemoveByKey(node.Name);
            }
        }

        private void OnDocumentNodeRenamed(IApplicationEvent applicationEvent)
        {
            DocumentNodeRenamedEvent renamed = (DocumentNodeRenamedEvent)applicationEvent;
            Rename(renamed.OldName, renamed.NewName);
        }

        /// <summary>
        /// A node renamed on a canvas is renamed in the outline too.
        /// </summary>
        private void OnDataflowNodeRenamed(IApplicationEvent applicationEvent)
        {
            var renamed = (Elvizo.ESD.Dataflows.Events.DataflowNodeRenamedEvent)applicationEvent;
            Rename(renamed.OldName, renamed.NewName);
        }

        private void Rename(string oldName, string newName)
        {
            // Find rejects a null key, so a missing old name is searched as an empty one; false
            // limits the search to top-level entries, which are the only ones this outline has.
            TreeNode[] found = tree.Nodes.Find(oldName ?? string.Empty, false);
            foreach (TreeNode node in found)
            {
                // The key changes with the label, so a rename from "Sort1" to "Sort2" lets later
                // lookups by "Sort2" find the entry.
                node.Name = newName;
                node.Text = newName;
            }
        }
    }
}
