using System.Collections;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESDCommonUI;
using Northwoods.Go;
using Elvizo.ESD.Flows.FlowAccess;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
    /// <summary>
    /// A context item provider for creating an embedded flow item
    /// </summary>
    public class CreateEmbeddedFlow : IDataflowContextItemProvider
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CreateEmbeddedFlow()
        {
            EventMediator = null;
        }


        /// <summary>
        /// Gets or set the stage clipboard helper
        /// </summary>
        /// <value>
        /// The stage clipboard helper
        /// </value>
        public StageClipboardHelper StageClipboardHelper { get; set; }
        /// <summary>
        /// Get or sets the event mediator
        /// </summary>
        /// <value>
        /// The event mediator
        /// </value>
        public IEventMediator EventMediator { get; set; }


        /// <summary>
        /// Returns true if the passed object is a stage not associated with an embedded flow
        /// or an array of canvas object
        /// </summary>
        /// <param name="o">The supplied object</param>
        /// <param name="controller">The controller</param>
        /// <returns>
        /// True if the passed object is a stage not associated with an embedded flow
        /// or an array of canvas objects
        /// </returns>
        public bool CanGet(object o, DataflowController controller)
        {
            // For an empty array the loop does not run, so canGetObjects stays false and the menu
            // item is hidden.
            bool canGetObjects = false;
            var canvasObjs = o as ICanvasObject[];
            if (canvasObjs != null)
            {
                foreach (var obj in canvasObjs)
                {
                    var goObj = obj as GoObject;
                    // Every object must pass the check; the first object that is not a GoObject,
                    // or that sits inside a CanvasSubGraph, turns the whole selection down.
                    canGetObjects = CanConvertToEmbedded(goObj);
                    if (!canGetObjects)
                    {
                        break;
                    }
                }
            }
            else
            {
                var stage = o as Stage;
                if (stage != null && !stage.IsEmbeddedFlow)
                {
                    var canvasObj = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage);
                    var goObj = canvasObj as GoObject;
                    canGetObjects = CanConvertToEmbedded(goObj);
                }
            }
            

            // The non-short-circuit & means the access check always runs, even when canGetObjects
            // is false; the item is offered only for writable flows.
            return controller.AccessMode.Allows(FlowPermissions.Write) & canGetObjects;
        }

        /// <summary>
        /// An object qualifies when it is a top-level GoObject or its parent is anything other than
        /// a CanvasSubGraph, so items already inside an embedded flow cannot be regrouped.
        /// </summary>
        private bool CanConvertToEmbedded(GoObject goObj)
        {
            bool canConvert = false;
            if (goObj != null)
            {
                var parentObj = goObj.Parent;
                if (parentObj == null)
                {
                    canConvert = true;
                }
                else
                {
                    //Check the parent isn't of type CanvasSubGraph
                    if (!(parentObj is CanvasSubGraph))
                    {
                        canConvert = true;
                    }
                }
            }
            return canConvert;
        }

        /// <summary>
        /// Adds a "convert to embedded flow" option to the menu
        /// </summary>
        /// <param name="o">The selected stage or canvas objects</param>
        /// <param name="controller">The <see cref="DataflowController"/></param>
        /// <returns>An array of action items</returns>
        public Elvizo.ESDCommonUI.ActionItem[] GetActionItems(object o, DataflowController controller)
        {
            Elvizo.ESDCommonUI.ActionHandler actionHandler = GetActionHandler(o, controller);
            var actionItem = new Elvizo.ESDCommonUI.ActionItem("CreateEmbeddedFlow",Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources.ConvertStagesToEmbeddFlow,
                        new Elvizo.ESD.Managers.Painters.DefaultPainter("box_into.png"),
                         actionHandler);

            return new [] { actionItem };
        }

        private Elvizo.ESDCommonUI.ActionHandler GetActionHandler(object o, DataflowController controller)
        {
            ICanvasObject[] controlObjs = null;
            Hashtable nodesToStages = null;
            Hashtable nodesToChannels = null;
            // For a single node, nodesToChannels stays null and only the stage's own canvas node
            // is handed to NodeContextActions.
            if (o is Elvizo.ESD.Dataflows.AbstractDataflowNode)
            {
                Stage stage = o as Stage;
                CanvasNode canvasNode
                    = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
                // The array holds a null entry when the stage has no associated CanvasNode.
                controlObjs = new[] { canvasNode };

                nodesToStages = new Hashtable();
                if (stage != null && canvasNode != null)
                {
                    nodesToStages.Add(canvasNode.ID, stage);
                }
            }
            else if (o is ICanvasObject[])
            {
                controlObjs = o as ICanvasObject[];
                // A link between two selected stages goes inside with them, as it does when it is
                // selected too.
                controlObjs = controlObjs.Concat(controller.Canvas.CanvasObjects.OfType<CanvasLink>().Where(link => !controlObjs.Contains(link)
                    && controlObjs.Contains(link.FromCanvasPort.CanvasNode) && controlObjs.Contains(link.ToCanvasPort.CanvasNode))).ToArray();
                nodesToStages = new Hashtable();
                nodesToChannels = new Hashtable();
                foreach (ICanvasObject c in controlObjs)
                {
                    var sourceobj1 = c as CanvasNode;
                    if (sourceobj1 != null)
                    {
                        // Hashtable.Add throws on a duplicate ID, and a node without a Stage is
                        // stored with a null value.
                        nodesToStages.Add(sourceobj1.ID, controller.ModelViewAssociation.GetAssociatedModelObject(sourceobj1) as Stage);
                    }
                    var sourceobj2 = c as CanvasLink;
                    if (sourceobj2 != null)
                    {
                        nodesToChannels.Add(sourceobj2.ID, controller.ModelViewAssociation.GetAssociatedModelObject(sourceobj2) as Elvizo.ESD.Dataflows.Channel);
                    }
                }
            }
            
            var action = new NodeContextActions
            {
                CanvasId = controller.Canvas.ID,
                FlowId = controller.FlowID,
                EventMediator = EventMediator,
                CanvasObjects = controlObjs,
                NodesToStages = nodesToStages,
                NodesToChannels = nodesToChannels,
                ClipboardHelper = StageClipboardHelper
            };

            // The NodeContextActions instance captures the selection as it is now, so the handler
            // uses this snapshot even if the selection changes before the click.
            return action.OnNewEmbeddedFlow;
        }
    }
}
