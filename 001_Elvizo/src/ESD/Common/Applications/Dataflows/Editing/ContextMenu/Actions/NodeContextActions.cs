using System.Collections;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions
{
    using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

    /// <summary>
    /// Context menu actions for node
    /// </summary>
    public class NodeContextActions
    {
        private IEventMediator eventMediator;
        private AbstractDataflowNode node;
        private StageClipboardHelper clipboardHelper;
        private CanvasNode canvasNode;
        private ICanvasObject[] canvasObjects;
        Hashtable nodesToStages;
        Hashtable nodesToChannels;
        private static readonly ILog log = LogManager.GetLogger(typeof(NodeContextActions));

        /// <summary>
        /// Gets or sets the canvas identifier.
        /// </summary>
        /// <value>
        /// The canvas identifier.
        /// </value>
        public string CanvasId { get; set; }

        /// <summary>
        /// Gets or sets the flow identifier.
        /// </summary>
        /// <value>
        /// The flow identifier.
        /// </value>
        public string FlowId { get; set; }

        /// <summary>
        /// Get or sets the event mediator
        /// </summary>
        /// <value>
        /// The event mediator
        /// </value>
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }
        /// <summary>
        /// Gets or sets the stage clipboard helper
        /// </summary>
        /// <value>
        /// The stage clipboard helper
        /// </value>
        public StageClipboardHelper ClipboardHelper
        {
            get { return clipboardHelper; }
            set { clipboardHelper = value; }
        }
        /// <summary>
        /// Get or sets the canvas node
        /// </summary>
        /// <value>
        /// The canvas node
        /// </value>
        public CanvasNode CanvasNode
        {
            get { return canvasNode; }
            set { canvasNode = value; }
        }
        /// <summary>
        /// Get or sets the canvas objects for an embedded flow
        /// </summary>
        /// <value>
        /// The canvas objects
        /// </value>
        public ICanvasObject[] CanvasObjects
        {
            get { return this.canvasObjects; }
            set { this.canvasObjects = value; }
        }
        /// <summary>
        /// Get or sets a mapping of dataflow nodes to their correcponding stages
        /// </summary>
        /// <value>
        /// A mapping of dataflow nodes to their correcponding stages
        /// </value>
        public Hashtable NodesToStages
        {
            get { return nodesToStages; }
            set { nodesToStages = value; }
        }
        /// <summary>
        /// Get or sets a mapping of dataflow nodes to their correcponding channels
        /// </summary>
        /// <value>
        /// A mapping of dataflow nodes to their correcponding channels
        /// </value>
        public Hashtable NodesToChannels
        {
            get { return nodesToChannels; }
            set { nodesToChannels = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataflowNode">A dataflow node</param>
        public NodeContextActions(AbstractDataflowNode dataflowNode)
        {
            if (dataflowNode == null)
            {
                throw new System.ArgumentNullException(Properties.Resources.ObjNullException);
            }

            // Only this constructor sets node. Instances built with the default constructor must
            // not call OnDeleteStage, OnNodeOptions or OnCopyStage.
            node = dataflowNode;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public NodeContextActions()
        {
        }

        /// <summary>
        /// Called when the node is to be deleted
        /// </summary>
        public void OnDeleteStage()
        {
            log.Debug(@"OnDeleteStage");
            if (eventMediator != null)
            {
                eventMediator.FireEvent(new RemoveNodeEvent(node));
            }
        }

        /// <summary>
        /// Called when a stage's options are to be edited
        /// </summary>
        public void OnNodeOptions()
        {
            log.Debug(@"OnNodeOptions");
            node.ShowView();
        }

        /// <summary>
        /// Called when a stage is to be copied
        /// </summary>
        public void OnCopyStage()
        {
            // When node is not a Stage, the "as" cast passes null to Copy.
            clipboardHelper.Copy(node as Stage, canvasNode);
        }

        /// <summary>
        /// Called when multiple items are to be copied
        /// </summary>
        public void OnCopyItems()
        {
            clipboardHelper.CopyItems(canvasObjects, nodesToStages, nodesToChannels);
        }

        /// <summary>
        /// Called when an embedded flow needs to be created from a set of selected items
        /// </summary>
        public void OnNewEmbeddedFlow()
        {
            // The selection is copied to the clipboard before the event is raised, so the event's
            // handlers can paste from the clipboard.
            clipboardHelper.CopyItems(canvasObjects, nodesToStages, nodesToChannels);
            if (eventMediator != null)
            {
                eventMediator.FireEvent(new NewEmbeddedFlowEvent(FlowId, CanvasId, canvasObjects, nodesToStages, nodesToChannels));
            }

        }
    }
}
