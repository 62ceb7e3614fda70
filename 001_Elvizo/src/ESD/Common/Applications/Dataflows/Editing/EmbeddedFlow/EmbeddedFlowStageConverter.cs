/*
 * Replaces a selected group of stages on the parent canvas with one embedded-flow stage. Convert
 * resolves the selected boundary canvas nodes to stages and has EmbeddedFlowStageBuilder create
 * the stage and its ports. It then places a canvas node at the average position of the boundary
 * nodes and reroutes every external channel onto the new node's ports. Finally it adds the stage
 * and deletes the grouped nodes, together with the channels that ran between them. Channel
 * rerouting pairs the nth channel with the nth new port, so it walks the stages and ports in
 * exactly the order the builder used when creating them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ClientInterfaces;
using System.Drawing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    public class EmbeddedFlowStageConverter
    {
        #region Properties

        public EmbeddedFlowStageBuilder EmbeddedFlowStageBuilder { get; set; }
        public StageConnector StageConnector { get; set; }
        public StageCopier StageCopier { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// selectedStages maps canvas node IDs to Stage objects; childController already holds the
        /// child dataflow made from the group. Returns the new embedded-flow stage after it has
        /// been added to the parent flow.
        /// </summary>
        public Stage Convert(List<ICanvasNode> selectedInputs, List<ICanvasNode> selectedOutputs,
                             IEnumerable<ICanvasObject> existingCanvasObjects,
                             Hashtable selectedStages, EmbeddedFlowEditingContext dataflowContext,
                             DataflowController childController)
        {
            var selectedInputStages = GetStages(selectedInputs, selectedStages);
            var selectedOutputStages = GetStages(selectedOutputs, selectedStages);
            var childViewSerializer = dataflowContext.ViewSerializer;
            // The currently selected flow's controller is used when there is one; otherwise the
            // context's main controller is used.
            var controller = dataflowContext.GetSelectedFlowController() ?? dataflowContext.DataflowController;

            var newStage = EmbeddedFlowStageBuilder.Build(childViewSerializer, childController, 
                selectedStages, selectedInputStages, selectedOutputStages);
            // The canvas node must exist before the links change, because StageConnector attaches
            // the rerouted channels to it.
            var newCanvasNode = CreateEmbeddedFlowCanvasNode(selectedInputs, selectedOutputs, newStage, controller);

            var inputChannels = ChangeInputChannel(selectedStages, selectedInputStages, newStage);
            StageConnector.ChangeInputLink(controller, newCanvasNode, inputChannels);

            var outputChannels = ChangeOutputChannel(selectedStages, selectedOutputStages, newStage);
            StageConnector.ChangeOutputLink(controller, newCanvasNode, outputChannels);

            StageCopier.AddStage(controller, newStage, newCanvasNode);

            RemoveExistingCanvasNodes(existingCanvasObjects, selectedStages, controller);

            return newStage;
        }

        private List<Stage> GetStages(IEnumerable<ICanvasNode> canvasNodes, Hashtable selectedStages)
        {
            // Canvas nodes are looked up by ID; nodes missing from the table are dropped, and
            // selection order is kept.
            return canvasNodes.Select(canvasNode => selectedStages[canvasNode.ID]).Where(node => node != null).OfType<Stage>().ToList();
        }

        private CanvasNode CreateEmbeddedFlowCanvasNode(List<ICanvasNode> selectedInputs,
                                                        List<ICanvasNode> selectedOutputs,
                                                        Stage newStage, DataflowController controller)
        {
            // The node is placed at the mean location of the boundary nodes only. Example: inputs
            // at (0,0) and (100,0) and an output at (200,60) give (100,20).
            float totalX = 0;
            float totalY = 0;

            foreach (var node in selectedInputs)
            {
                totalX += node.Location.X;
                totalY += node.Location.Y;
            }
            foreach (var node in selectedOutputs)
            {
                totalX += node.Location.X;
                totalY += node.Location.Y;
            }

            var nodeCount = selectedInputs.Count + selectedOutputs.Count;
            var averageX = totalX / nodeCount;
            var averageY = totalY / nodeCount;

            var cn = StageCopier.CreateCanvasNode(newStage, newStage.StageMetadata.StageInfo.Name, newStage.Name,
                                 averageX, averageY, newStage.StagePainter, controller.Canvas);

            cn.Location = new PointF(averageX, averageY);
            return cn;
        }

        private void RemoveExistingCanvasNodes(IEnumerable<ICanvasObject> existingCanvasObjects, Hashtable existingStages,
                                               DataflowController controller)
        {
            // A channel between two grouped stages now stands in the embedded flow.
            foreach (var channel in controller.Dataflow.Structure.Channels.Where(channel =>
                channel.FromPort != null && IsNodeSelected(existingStages, channel.FromPort.DataflowNode) &&
                channel.ToPort != null && IsNodeSelected(existingStages, channel.ToPort.DataflowNode)).ToList())
            {
                controller.Dataflow.RemoveChannel(channel);
            }
            // Only CanvasNodes whose ID maps to a Stage are removed; other canvas objects are left
            // untouched.
            foreach (var canvasObject in existingCanvasObjects)
            {
                if (canvasObject is CanvasNode)
                {
                    var canvasNode = canvasObject as CanvasNode;
                    var stage = existingStages[canvasNode.ID] as Stage;
                    if (stage != null)
                    {
                        // The node is disconnected through StageConnector, then deleted from the
                        // canvas, and then its stage label is removed.
                        StageConnector.RemoveNode(controller, canvasNode, stage);
                        controller.Canvas.Delete(canvasNode);
                        controller.RemoveStageLabel(stage);
                    }
                }
            }
        }

        /// <summary>
        /// The count advances in the same order Build used to add ports, free ports included, so
        /// each external channel gets the new input port made for its own port.
        /// </summary>
        private IList ChangeInputChannel(Hashtable selectedStages, IEnumerable<Stage> selectedInputStages, Stage newStage)
        {
            var inputChannels = new ArrayList();

            var inputPorts = newStage.InputPorts;
            var count = 0;
            foreach (var inputStage in selectedInputStages)
            {
                foreach (var inputPort in inputStage.InputPorts)
                {
                    // Channels fed from inside the group are neither listed nor counted, just as
                    // Build made no port for them.
                    var inputChannel = inputPort.Channel;
                    if (inputChannel != null && NeedChangeInputChannel(selectedStages, inputChannel))
                    {
                        inputChannels.Add(inputChannel);

                        if (inputPorts != null && inputPorts.Length != 0)
                        {
                            // The nth listed external channel is pointed at the nth new input
                            // port.
                            inputChannel.ToPort = inputPorts[count];
                        }
                        // Remove channel from original port.
                        inputPort.Channel = null;
                        count++;
                    }
                    else if (inputChannel == null)
                    {
                        // Build made a new port for a free port as well. The null keeps the
                        // list index equal to the port index, as ChangeInputLink pairs them.
                        inputChannels.Add(null);
                        count++;
                    }
                }
            }
            return inputChannels;
        }

        /// <summary>
        /// Mirror of ChangeInputChannel for outputs: it moves each external channel's source onto
        /// the matching new output port and leaves report ports out.
        /// </summary>
        private IList ChangeOutputChannel(Hashtable selectedStages, IEnumerable<Stage> selectedOutputStages, Stage newStage)
        {
            var outputChannels = new ArrayList();

            var outputPorts = newStage.OutputPorts;
            var count = 0;
            foreach (var outputStage in selectedOutputStages)
            {
                foreach (var outputPort in outputStage.OutputPorts)
                {
                    var outputChannel = outputPort.Channel;
                    // Build makes no new port for a report port, so its channel is not moved.
                    if (outputChannel != null && !outputPort.IsReport && NeedChangeOutputChannel(selectedStages, outputChannel))
                    {
                        outputChannels.Add(outputChannel);

                        if (outputPorts != null && outputPorts.Length != 0)
                        {
                            // The nth external channel takes the nth new output port.
                            outputChannel.FromPort = outputPorts[count];
                        }
                        // Remove channel from original port.
                        outputPort.Channel = null;
                        count++;
                    }
                    else if (outputChannel == null && !outputPort.IsReport)
                    {
                        // Build made a new port for a free port as well. The null keeps the
                        // list index equal to the port index, as ChangeOutputLink pairs them.
                        outputChannels.Add(null);
                        count++;
                    }
                }
            }
            return outputChannels;
        }

        /// <summary>
        /// True only when the channel's source port is known and belongs to a stage outside the
        /// selection; a missing source gives false.
        /// </summary>
        private bool NeedChangeInputChannel(Hashtable selectedStages, IDataflowChannel inputChannel)
        {
            var isNeeded = false;
            var fromPort = inputChannel.FromPort;
            if (fromPort != null)
            {
                var fromNode = fromPort.DataflowNode;
                if (!IsNodeSelected(selectedStages, fromNode))
                {
                    isNeeded = true;
                }
            }
            return isNeeded;
        }

        /// <summary>
        /// True only when the channel's target port is known and belongs to a stage outside the
        /// selection.
        /// </summary>
        private bool NeedChangeOutputChannel(Hashtable selectedStages, IDataflowChannel outputChannel)
        {
            var isNeeded = false;
            var toPort = outputChannel.ToPort;
            if (toPort != null)
            {
                var toNode = toPort.DataflowNode;
                if (!IsNodeSelected(selectedStages, toNode))
                {
                    isNeeded = true;
                }
            }
            return isNeeded;
        }

        /// <summary>
        /// Same ID-based check as the builder's IsNodeSelected: only the Stage values are compared,
        /// and the keys are not used.
        /// </summary>
        private bool IsNodeSelected(Hashtable selectedStages, ClientInterfaces.IDataflowNode node)
        {
            return selectedStages.Cast<DictionaryEntry>().Select(
                entry => entry.Value as Stage).Any(
                    selectedStage => selectedStage != null && selectedStage.ID == node.ID);
        }

        #endregion
    }
}
