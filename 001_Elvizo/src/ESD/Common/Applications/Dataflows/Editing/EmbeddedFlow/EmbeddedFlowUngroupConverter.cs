using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    /// <summary>
    /// Converts an embedded flow to a "regular" one by ungrouping its items on the canvas
    /// and removing the now empty embedded flow node
    /// </summary>
    public class EmbeddedFlowUngroupConverter
    {
        /// <summary>
        /// Gets or sets the embedded flow builder
        /// </summary>
        /// <value>
        /// The  embedded flow builder
        /// </value>
        public EmbeddedFlowBuilder EmbeddedFlowBuilder { get; set; }
        /// <summary>
        /// Gets or sets the stage clipboard helper
        /// </summary>
        /// <value>
        /// The stage clipboard helper
        /// </value>
        public StageClipboardHelper StageClipboardHelper { get; set; }
        /// <summary>
        /// Gets or sets the delete helper
        /// </summary>
        /// <value>
        /// The delete helper
        /// </value>
        public DataflowObjectDeleteHelper DeleteHelper { get; set; }

        /// <summary>
        /// Converts the embedded stage back into the items of its subflow on the parent canvas,
        /// reconnects its channels to the pasted items and removes the embedded stage
        /// </summary>
        /// <param name="embeddedstage">The embedded stage</param>
        /// <param name="controller">The controller</param>
        /// <param name="childController">The child controller (subflow of the embedded flow)</param>
        /// <param name="viewSerializer">The view serializer</param>
        public void Convert(Stage embeddedstage, DataflowController controller, DataflowController childController, 
            ViewSerializer viewSerializer)
        {
            //Copy all subflow items to the clipboard
            if (!CopyEmbeddedFlowItems(childController))
            {
                // Nothing has been pasted or rewired yet at this point, so returning here leaves
                // the parent flow untouched when the child canvas is missing or empty.
                return;
            }

            //Store the canvas objects before pasting
            ICanvasObject[] canvasObjsBeforePaste = controller.Canvas.CanvasObjects;

            //Paste the copy, its associated canvas view objects and metadata 
            //(i.e. update the associations between model and view objects, and
            //adjust the position of paste canvas objects in a new flow)
            StageClipboardHelper.StageCopier.PasteOffset = 0;
            // The paste offset is zeroed first so the pasted items keep the coordinates they had
            // in the subflow instead of being shifted by the copier's usual offset.
            StageClipboardHelper.Paste(controller, null, true);

            //Get the newly pasted canvas objects
            var pastedCanvasObjects = GetPastedCanvasObjects(controller, canvasObjsBeforePaste);

            //Order the pasted items topologically
            var orderedcanvasObjects = EmbeddedFlowBuilder.OrderCanvasObjects(pastedCanvasObjects);

            //Get the input and output pasted canvas nodes
            var inputCanvasNodes = new List<ICanvasNode>();
            // Both lists are filled by GetInputOutput, and their order decides which embedded
            // port's channel each pasted port receives.
            var outputCanvasNodes = new List<ICanvasNode>();
            EmbeddedFlowBuilder.GetInputOutput(orderedcanvasObjects, inputCanvasNodes, outputCanvasNodes);

            //Get the input and output stages
            var inputPasteStages = GetStages(controller, inputCanvasNodes);
            // Only nodes whose model object is a Stage survive the lookup, so a node without a
            // Stage takes no part in the rewiring.
            var outputPasteStages = GetStages(controller, outputCanvasNodes);

            //Change the channels going in from the stage that previously contained the embedded flow (embeddedstage)
            //to the selected input pasted canvas nodes (embeddedstage to inputPasteChannels)
            ChangeInputChannel(inputPasteStages, embeddedstage, controller);

            //Change the channels going out into the stage that previously contained the embedded flow (embeddedstage)
            //from the selected output pasted canvas nodes (outputPasteChannels to embeddedstage)
            ChangeOutputChannel(outputPasteStages, embeddedstage, controller);

            //Remove the embedded stage
            var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(embeddedstage);
            // The embedded stage is deleted only after both rewiring passes, so its channels have
            // already been moved to the pasted stages and are not removed with it.
            if (canvasObject != null && DeleteHelper != null)
            {
                // Deletion goes through the delete event rather than a direct removal, so the same
                // handlers run as for a delete from the context menu.
                DeleteHelper.FireDeleteObjectEvent(canvasObject);
            }
        }

        /// <summary>
        /// Gets the pasted objects
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ICanvasObject> GetPastedCanvasObjects(DataflowController controller, ICanvasObject[] canvasObjsBeforePaste)
        {
            // Pasted objects are found by comparing IDs against the snapshot taken before the
            // paste; any object whose ID was already on the canvas is treated as not pasted.
            var canvasObjsAfterPaste = new List<ICanvasObject>();
            foreach (var canvasObj in controller.Canvas.CanvasObjects)
            {
                // Every canvas object is compared against every earlier object, so the cost grows
                // with the product of the two counts.
                var isPasteObj = true;
                foreach (var beforePasteObj in canvasObjsBeforePaste)
                {
                    if (canvasObj.ID == beforePasteObj.ID)
                    {
                        isPasteObj = false;
                    }
                }

                if (isPasteObj)
                {
                    canvasObjsAfterPaste.Add(canvasObj);
                }
            }

            return canvasObjsAfterPaste.ToArray();
        }

        /// <summary>
        /// Copies the embedded flow items
        /// </summary>
        /// <param name="childController">The child controller.</param>
        /// <returns></returns>
        private bool CopyEmbeddedFlowItems(DataflowController childController)
        {
            // Returning false makes Convert stop before anything is pasted or deleted.
            var canvas = childController.Canvas;
            if (canvas == null)
            {
                return false;
            }

            var canvasObjects = canvas.CanvasObjects;
            // An empty subflow counts as a failure, so ungrouping it leaves the embedded stage in
            // place.
            if (canvasObjects == null || canvasObjects.Length == 0)
            {
                return false;
            }

            // The maps are keyed by canvas object ID. Hashtable.Add throws on a duplicate key, so
            // each node or link ID must be unique on the child canvas.
            var nodesToStages = new System.Collections.Hashtable();
            var nodesToChannels = new System.Collections.Hashtable();

            //Associate the canvas objects with their models
            var modelViewAssociation = childController.ModelViewAssociation;
            // Canvas objects without an associated Stage or Channel are still passed to CopyItems
            // but get no entry in either map.
            foreach (var canvasObj in canvasObjects)
            {
                var canvasNode = canvasObj as CanvasNode;
                if (canvasNode != null)
                {
                    var stageObj = modelViewAssociation.GetAssociatedModelObject(canvasNode) as Stage;
                    if (stageObj != null)
                    {
                        nodesToStages.Add(canvasNode.ID, stageObj);
                    }
                }

                var canvasLink = canvasObj as CanvasLink;
                if (canvasLink != null)
                {
                    var channelObj = modelViewAssociation.GetAssociatedModelObject(canvasLink) as Channel;
                    if (channelObj != null)
                    {
                        nodesToChannels.Add(canvasLink.ID, channelObj);
                    }
                }
            }

            //Copy the highlighted objects
            StageClipboardHelper.CopyItems(canvasObjects, nodesToStages, nodesToChannels);
            return true;
        }

        /// <summary>
        /// Changes the input channel involved in an ungroup operation
        /// of an embedded flow stage
        /// </summary>
        /// <param name="inputStages">The input stages</param>
        /// <param name="embeddedStage">The embedded stage</param>
        /// <param name="controller">The controller</param>
        private void ChangeInputChannel(IEnumerable<Stage> inputStages, Stage embeddedStage, 
            DataflowController controller)
        {
            //Remove the channels from the embedded stage and link them to the free input ports of the pasted input stages
            var embedInputPorts = embeddedStage.InputPorts;
            // With no input ports on the embedded stage, the pasted stages keep whatever free
            // input ports they have.
            if(embedInputPorts != null && embedInputPorts.Length > 0)
            { 
                // cnt walks the embedded stage's input ports in order. It advances for each free
                // port, so the Nth free port found across the pasted input stages takes the
                // channel of the embedded port at the same index, if it has one.
                var cnt = 0;
                foreach (var stage in inputStages)
                {
                    var stageInputPorts = stage.InputPorts;
                    // A port is used only if it has no channel yet, so ports that were connected
                    // inside the subflow are skipped.
                    foreach (var port in stageInputPorts)
                    {
                        if (port.Channel == null && cnt < embedInputPorts.Length)
                        {
                            // Free ports beyond the embedded stage's input port count are left
                            // unconnected.
                            var embedInputPort = embedInputPorts[cnt];                          
                            var channel = embedInputPort.Channel;
                            // If the embedded port at cnt has no channel, the free port is left
                            // unconnected and the next free port moves on to the next embedded port.
                            if (channel != null)
                            {
                                //Update the channel input port
                                channel.ToPort = port;
                                // The model and the view are updated together so that the
                                // channel's ToPort and the link's ToCanvasPort point at the same
                                // port.
                                embedInputPort.Channel = null;
                                //Update the canvas input channel object's input port
                                var link = controller.ModelViewAssociation.GetAssociatedCanvasObject(channel) as ICanvasLink;
                                if (link != null)
                                {
                                    link.ToCanvasPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(port) as ICanvasPort;
                                }
                            }
                            cnt++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the embedded flow output channel.
        /// </summary>
        /// <param name="outputStages">The output stages</param>
        /// <param name="embeddedStage">The embedded stage</param>
        /// <param name="controller">The controller</param>
        private void ChangeOutputChannel(IEnumerable<Stage> outputStages, Stage embeddedStage, 
            DataflowController controller)
        {
            //Remove the channels from the embedded stage and link them to the free output ports of the pasted output stages
            var embedOutputPorts = embeddedStage.OutputPorts;
            if (embedOutputPorts != null && embedOutputPorts.Length > 0)
            {
                // This matches free output ports to the embedded stage's output ports by index;
                // cnt advances only when a channel is moved.
                var cnt = 0;
                foreach (var stage in outputStages)
                {
                    var stageOutputPorts = stage.OutputPorts;
                    foreach (var port in stageOutputPorts)
                    {
                        // Report and optional output ports are never given a rewired channel; only
                        // free mandatory outputs are candidates.
                        if (port.Channel == null && !port.IsReport && !port.IsOptional && cnt < embedOutputPorts.Length)
                        {
                            // Extra free mandatory ports beyond the embedded stage's output port
                            // count are left unconnected.
                            var embedOutputPort = embedOutputPorts[cnt];
                            var channel = embedOutputPort.Channel;
                            if (channel != null)
                            {
                                //Update the channel output port
                                channel.FromPort = port;
                                embedOutputPort.Channel = null;
                                //Update the canvas output channel object's output port
                                var link = controller.ModelViewAssociation.GetAssociatedCanvasObject(channel) as ICanvasLink;
                                if (link != null)
                                {
                                    link.FromCanvasPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(port) as ICanvasPort;
                                }
                                cnt++;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the stages.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="canvasNodes">The canvas nodes.</param>
        /// <returns></returns>
        private IEnumerable<Stage> GetStages(DataflowController controller, IEnumerable<ICanvasNode> canvasNodes )
        {
            // ToList runs the lookups immediately, so later rewiring does not repeat them for each
            // enumeration.
            return canvasNodes.Select(pasteCanvasInput =>
                controller.ModelViewAssociation.GetAssociatedModelObject(pasteCanvasInput))
                .OfType<Stage>().ToList();
        }
    }
}
