using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions
{
    /// <summary>
    /// Context menu actions for the canvas
    /// </summary>
    internal class CanvasContextActions
    {
        private IEventMediator eventMediator;
        private StageClipboardHelper clipboardHelper;
        private DataflowController controller;
        private Controls.Canvas.ICanvas canvas;
        private System.Drawing.Point pointClicked;

        /// <summary>
        /// Gets or sets the parent node.  This allows items to be pasted into a sub-graph.
        /// </summary>
        /// <value>
        /// The parent node.
        /// </value>
        public Stage ParentNode { get; set; }

        /// <summary>
        /// Constructor used for paste actions
        /// </summary>
        /// <param name="controller">The flow controller</param>
        /// <param name="canvas">The dataflow canvas</param>
        public CanvasContextActions(DataflowController controller, Controls.Canvas.ICanvas canvas)
        {
            this.controller = controller;
            this.canvas = canvas;

            if (canvas != null)
            {
                // A null canvas leaves pointClicked at its default of (0,0).
                this.pointClicked = canvas.PointClicked;
            }

            this.ParentNode = null;
        }

        /// <summary>
        /// Constructor used for paste actions where we have a node that has a parent, embedded flows.
        /// </summary>
        /// <param name="controller">The flow controller</param>
        /// <param name="canvas">The dataflow canvas</param>
        /// <param name="parent">The parent node</param>
        public CanvasContextActions(DataflowController controller, Controls.Canvas.ICanvas canvas, Stage parent)
        {
            this.controller = controller;
            this.canvas = canvas;
            this.ParentNode = parent;

            // setup point clicked in case of null parent
            if (canvas != null)
            {
                this.pointClicked = canvas.PointClicked;
            }

            // With a parent, the paste point is made relative to the parent subgraph's location
            // for pastes into an embedded flow.
            if (parent != null)
            {
                // Convert the point clicked into the point clicked relative to the parent node
                var canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(parent) as CanvasSubGraph;

                if (canvasNode != null)
                {
                    var px = this.pointClicked.X - canvasNode.Location.X;
                    var py = this.pointClicked.Y - canvasNode.Location.Y;

                    // The location coordinates are truncated to whole pixels by the int casts; for
                    // example, 12.7 becomes 12.
                    this.pointClicked = new System.Drawing.Point((int)px, (int)py);
                }
            }
        }

        /// <summary>
        /// Gets or sets the event mediator
        /// </summary>
        /// <value>
        /// The event mediator
        /// </value>
        public IEventMediator EventMediator
        {
            get
            {
                return eventMediator;
            }
            set
            {
                eventMediator = value;
            }
        }
        /// <summary>
        /// Gets or sets the clipboard helper
        /// </summary>
        /// <value>
        /// The clipboard helper.
        /// </value>
        public StageClipboardHelper ClipboardHelper
        {
            get
            {
                return this.clipboardHelper;
            }
            set
            {
                this.clipboardHelper = value;
            }
        }

        /// <summary>
        /// Gets or sets the point clicked
        /// </summary>
        /// <value>
        /// The point clicked
        /// </value>
        public System.Drawing.Point PointClicked
        {
            get { return this.pointClicked; }
            set { this.pointClicked = value; }
        }

        /// <summary>
        /// Called when a stage is pasted onto the canvas
        /// </summary>
        public void OnPasteStage()
        {
            // Passing false for the last argument differs from the ungroup path, which passes
            // true.
            clipboardHelper.Paste(controller, this.PointClicked ,this.ParentNode, false);

            // If the flow holds embedded flows, notify about the pasted stages
            var pastedStages = clipboardHelper.PastedStages;
            // PastedStages is read after Paste returns, so it holds the stages from this paste.
            if (controller.Dataflow.HasEmbeddedFlow())
            {
                var pasteEmbeddedFlowEvent = new PasteEmbeddedFlowEvent(controller.Canvas.ID, pastedStages);
                // This call does not check for null, unlike the other action classes;
                // EventMediator must be set before a flow that holds embedded flows is pasted
                // into.
                this.eventMediator.FireEvent(pasteEmbeddedFlowEvent);
            }
        }

        /// <summary>
        /// Called when a stage is pasted onto the canvas as a sink
        /// </summary>
        public void OnPasteStageAsSink()
        {
            clipboardHelper.PasteAsSink(controller, this.PointClicked);
        }

        /// <summary>
        /// Called when a stage is pasted onto the canvas as a source
        /// </summary>
        public void OnPasteStageAsSource()
        {
            clipboardHelper.PasteAsSource(controller, this.PointClicked);
        }
    }
}
