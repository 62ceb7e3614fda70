/*
 * Builds a new embedded (child) dataflow controller from a selection of stages on the current
 * canvas. Build creates the controller from the editing context, marks its metadata as Child,
 * pastes the stages through StageClipboardHelper, and orders the pasted canvas objects so linked
 * nodes follow their sources. GetInputOutput splits an ordered list into boundary nodes, those fed
 * from or feeding something outside the list. Each pasted boundary node is matched by Text to a
 * boundary node of the original selection, and ReusableStageConverter receives the matching
 * original stage from the selectedStages table together with a running port index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Spring.Context;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    public class EmbeddedFlowBuilder : IApplicationContextAware
    {
        private readonly DataflowControllerFactory _dataflowControllerFactory;

        public StageClipboardHelper StageClipboardHelper { get; set; }

        public ReusableStageConverter ReusableStageConverter { get; set; }

        public IApplicationContext ApplicationContext { get; set; }

        /// <summary>
        /// Private, so code outside the class cannot create instances with new; the stored factory
        /// serves both CreateNewDataflowController overloads.
        /// </summary>
        private EmbeddedFlowBuilder(DataflowControllerFactory dataflowControllerFactory)
        {
            _dataflowControllerFactory = dataflowControllerFactory;
        }

        /// <summary>
        /// selectedStages maps canvas node IDs to stages; selectedInputs and selectedOutputs are
        /// the boundary nodes of the original selection, as produced by GetInputOutput.
        /// </summary>
        public DataflowController Build(EmbeddedFlowEditingContext dataflowContext, Hashtable selectedStages, List<ICanvasNode> selectedInputs, List<ICanvasNode> selectedOutputs)
        {
            DataflowController newController = CreateNewDataflowController(dataflowContext);

            //mark the new flow as embedded
            DataflowMetadata newMetadata = newController.Dataflow.Metadata as DataflowMetadata;
            // Metadata that is not a DataflowMetadata is left unmarked.
            if (newMetadata != null)
            {
                newMetadata.DataflowType = DataflowType.Child;
            }
            
            // The paste offset is set to zero before pasting with no target stage.
            StageClipboardHelper.StageCopier.PasteOffset = 0;
            StageClipboardHelper.Paste(newController, (Stage)null, true);

            ICanvasObject[] newCanvasObjects = newController.Canvas.CanvasObjects;            
            List<ICanvasObject> orderedCanvasObject = OrderCanvasObjects(newCanvasObjects);

            List<ICanvasNode> pasteInputs = new List<ICanvasNode>();
            List<ICanvasNode> pasteOutputs = new List<ICanvasNode>();
            // Boundary nodes are taken from the pasted objects in the order given by
            // OrderCanvasObjects, and that order decides the running port indexes handed out in
            // AddInput and AddOutput.
            GetInputOutput(orderedCanvasObject, pasteInputs, pasteOutputs);

            // Inputs are handled before outputs; each call starts its own index at 0.
            AddInput(newController, selectedStages, selectedInputs, pasteInputs);
            AddOutput(newController, selectedStages, selectedOutputs, pasteOutputs);

            return newController;
        }

        /// <summary>
        /// Produces a list in which each linked pair reads source, link, target. For each link with
        /// both ports set: if the source is already listed (by ID), the link and target go right
        /// after it; if only the target is listed, the source and link go right before it;
        /// otherwise source, link and target are appended. Other objects are appended once by ID.
        /// Example: [L1(A→B), L2(B→C)] gives [A, L1, B], then, with B at index 2, [A, L1, B, L2,
        /// C]; [B, L(A→B)] gives [B], then [L, B], then [A, L, B].
        /// </summary>
        public List<ICanvasObject> OrderCanvasObjects(IEnumerable<ICanvasObject> canvasObjects)
        {
            ArrayList souceCanvasNodes = new ArrayList();
            ArrayList targetCanvasNode = new ArrayList();
            List<ICanvasObject> orderedCanvasObjects = new List<ICanvasObject>();
            foreach (ICanvasObject canvasObject in canvasObjects)
            {
                CanvasLink link = canvasObject as CanvasLink;

                if (link != null)
                {
                    ICanvasPort outputCanvasPort = link.FromCanvasPort;
                    ICanvasPort inputCanvasPort = link.ToCanvasPort;

                    // A link missing either end is left out of the result entirely.
                    if (outputCanvasPort != null && inputCanvasPort != null)
                    {
                        ICanvasNode sourceCanvasNode = outputCanvasPort.CanvasNode;
                        ICanvasNode sourceInputCanvasNode = inputCanvasPort.CanvasNode;

                        souceCanvasNodes.Add(sourceCanvasNode);
                        targetCanvasNode.Add(sourceInputCanvasNode);

                        if (HasCanvasObject(orderedCanvasObjects, sourceCanvasNode.ID))
                        {
                            int ind = orderedCanvasObjects.IndexOf(sourceCanvasNode);                            
                            if (!HasCanvasObject(orderedCanvasObjects, link.ID))
                            {
                                orderedCanvasObjects.Insert(ind + 1, link);
                            }
                            if (!HasCanvasObject(orderedCanvasObjects, sourceInputCanvasNode.ID))
                            {
                                orderedCanvasObjects.Insert(ind + 2, sourceInputCanvasNode);
                            }
                        }
                        else if (HasCanvasObject(orderedCanvasObjects, sourceInputCanvasNode.ID))
                        {
                            int ind = orderedCanvasObjects.IndexOf(sourceInputCanvasNode);                            
                            if (!HasCanvasObject(orderedCanvasObjects, link.ID))
                            {
                                // Both inserts use the same index, so the source lands before the
                                // link and the order reads source, link, target.
                                orderedCanvasObjects.Insert(ind, link);
                            }
                            if (!HasCanvasObject(orderedCanvasObjects, sourceCanvasNode.ID))
                            {
                                orderedCanvasObjects.Insert(ind, sourceCanvasNode);
                            }
                        }
                        else
                        {
                            orderedCanvasObjects.Add(sourceCanvasNode);
                            if (!HasCanvasObject(orderedCanvasObjects, link.ID))
                            {
                                orderedCanvasObjects.Add(link);
                            }
                            orderedCanvasObjects.Add(sourceInputCanvasNode);
                        }
                    }
                }
                else if (!HasCanvasObject(orderedCanvasObjects, canvasObject.ID))
                {
                    orderedCanvasObjects.Add(canvasObject);
                }

                ArrayList removalList = new ArrayList();
                foreach (object souceCanvasNode in souceCanvasNodes)
                {
                    if (targetCanvasNode.Contains(souceCanvasNode))
                    {
                        targetCanvasNode.Remove(souceCanvasNode);
                    }
                }
                foreach (object o in removalList)
                {
                    souceCanvasNodes.Remove(o);
                }
            }
            return orderedCanvasObjects;
        }

        /// <summary>
        /// Only concrete CanvasNode objects are classified; a node can be both input and output,
        /// and results are appended to the caller's lists in the order of canvasObjects.
        /// </summary>
        public void GetInputOutput(List<ICanvasObject> canvasObjects, List<ICanvasNode> inputs, List<ICanvasNode> outputs)
        {
            foreach (ICanvasObject canvasObject in canvasObjects)
            {
                CanvasNode node = canvasObject as CanvasNode;
                if (node != null)
                {
                    if (IsInput(node, canvasObjects))
                    {
                        inputs.Add(node);
                    }
                    if (IsOutput(node, canvasObjects))
                    {
                        outputs.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// A node is an input when it has no input ports at all, or when one of its ports with a
        /// non-null link array has no links or has a first link that is not in canvasObjects
        /// (matched by ID). A null port array gives false, and ports whose link array is null are
        /// ignored. Example: a stage whose single input is linked from a stage outside the list is
        /// an input, because that link is not found.
        /// </summary>
        private static bool IsInput(CanvasNode node, List<ICanvasObject> canvasObjects)
        {            
            bool isInput = false;
            ICanvasPort[] inputPorts = node.InputCanvasPorts;
            if (inputPorts != null)
            {
                if (inputPorts.Length == 0)
                {
                    isInput = true;
                } else
                {
                    // Only the first link of each port is checked.
                    IEnumerable<ICanvasLink[]> links =
                        (from inputPort in inputPorts select inputPort.CanvasLinks).Where(
                            canvasLinks => canvasLinks != null);
                    foreach (ICanvasLink[] inputCanvasLink in links)
                    {
                        if (inputCanvasLink.Length == 0)
                        {
                            isInput = true;
                            break;
                        }
                        ICanvasLink link = inputCanvasLink[0];
                        if (HasCanvasLink(canvasObjects, link))
                        {
                            continue;
                        }
                        isInput = true;
                        break;
                    }
                }
            }
            return isInput;            
        }

        /// <summary>
        /// A node is an output when it has no output ports, when a port's first link is not in
        /// canvasObjects, or when a port has no links and is a CanvasPort that is neither Report
        /// nor Optional. An unconnected report or optional port therefore does not by itself make a
        /// node an output; null arrays behave as in IsInput.
        /// </summary>
        private static bool IsOutput(CanvasNode node, List<ICanvasObject> canvasObjects)
        {            
            bool isOutput = false;
            ICanvasPort[] outputPorts = node.OutputCanvasPorts;
            if (outputPorts != null)
            {
                if (outputPorts.Length == 0)
                {
                    isOutput = true;
                } 
                else
                {                                        
                    foreach (ICanvasPort outputPort in outputPorts)
                    {
                        ICanvasLink[] outputCanvasLink = outputPort.CanvasLinks;
                        if (outputCanvasLink != null)
                        {
                            if (outputCanvasLink.Length > 0)
                            {
                                ICanvasLink link = outputCanvasLink[0];
                                if (HasCanvasLink(canvasObjects, link))
                                {
                                    continue;
                                }
                                isOutput = true;
                                break;                                                                
                            }
                            if (outputCanvasLink.Length == 0 && outputPort is CanvasPort)
                            {
                                CanvasPort port = outputPort as CanvasPort;
                                if (port != null && !(port.Report || port.Optional))
                                {
                                    isOutput = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return isOutput;            
        }

        /// <summary>
        /// Matches by ID among concrete CanvasLink objects only, so an ICanvasLink of another type
        /// in the list is never found.
        /// </summary>
        private static bool HasCanvasLink(IEnumerable<ICanvasObject> canvasObjects, ICanvasLink canvasLink)
        {
            return canvasObjects.OfType<CanvasLink>().Any(link => link.ID == canvasLink.ID);
        }

        /// <summary>
        /// Matches any object type by ID.
        /// </summary>
        private static bool HasCanvasObject(IEnumerable<ICanvasObject> canvasObjList, string id)
        {
            return canvasObjList.Any(canvasObject => canvasObject.ID == id);
        }

        /// <summary>
        /// Each pasted input stage is paired with the first selected input of the same Text;
        /// unmatched nodes and nodes without an associated Stage are skipped. The original stage
        /// comes from selectedStages by the selected node's ID and is null when absent or not a
        /// Stage. startIndex advances by the new stage's input port count, read after
        /// AddInputNodes, so stages with 2 and then 3 ports get 0 and 2, and a third would get 5.
        /// </summary>
        private void AddInput(DataflowController controller, Hashtable selectedStages, List<ICanvasNode> selectedInputs, IEnumerable<ICanvasNode> pasteInputs)
        {
            int startIndex = 0;
            foreach (ICanvasNode input in pasteInputs)
            {
                CanvasNode pasteCanvasInput = input as CanvasNode;
                if (pasteCanvasInput == null)
                {
                    continue;
                }
                Stage newInputStage = controller.ModelViewAssociation.GetAssociatedModelObject(pasteCanvasInput) as Stage;
                CanvasNode selectedInput = selectedInputs.Cast<CanvasNode>().FirstOrDefault(candidate => candidate.Text == pasteCanvasInput.Text);
                if (selectedInput == null || newInputStage == null)
                {
                    continue;
                }
                Stage stage = selectedStages[selectedInput.ID] as Stage;
                ReusableStageConverter.AddInputNodes(newInputStage, controller, pasteCanvasInput, stage, startIndex);
                startIndex += newInputStage.InputPorts.Count();
            }
        }

        /// <summary>
        /// Mirrors AddInput for outputs, advancing startIndex by output port counts.
        /// </summary>
        private void AddOutput(DataflowController controller, Hashtable selectedStages, List<ICanvasNode> selectedOutputs, IEnumerable<ICanvasNode> pasteOutputs)
        {
            int startIndex = 0;
            foreach (ICanvasNode output in pasteOutputs)
            {
                CanvasNode pasteCanvasOutput = output as CanvasNode;
                if (pasteCanvasOutput == null)
                {
                    continue;
                }
                Stage newOutputStage = controller.ModelViewAssociation.GetAssociatedModelObject(pasteCanvasOutput) as Stage;
                CanvasNode selectedOutput = selectedOutputs.Cast<CanvasNode>().FirstOrDefault(candidate => candidate.Text == pasteCanvasOutput.Text);
                if (selectedOutput == null || newOutputStage == null)
                {
                    continue;
                }
                Stage stage = selectedStages[selectedOutput.ID] as Stage;

                ReusableStageConverter.AddOutputNodes(newOutputStage, controller, pasteCanvasOutput, stage, startIndex);
                startIndex += newOutputStage.OutputPorts.Count();
            }
        }

        /// <summary>
        /// Copies access mode and check-out state from the current controller. Parentflow is the
        /// current controller's Parentflow when set, else its own Dataflow, so a flow cut from an
        /// embedded flow shares that flow's parent instead of pointing at it. No inspection
        /// controller is attached.
        /// </summary>
        private DataflowController CreateNewDataflowController(EmbeddedFlowEditingContext dataflowContext)
        {
            DataflowController controller = _dataflowControllerFactory.CreateDataflowController();
            controller.AccessMode = dataflowContext.DataflowController.AccessMode;            
            controller.Parentflow = dataflowContext.DataflowController.Parentflow ?? dataflowContext.DataflowController.Dataflow;
            controller.IsCheckOut = dataflowContext.DataflowController.IsCheckOut;
            controller.DataflowInspectionController = null;
            return controller;
        }

        /// <summary>
        /// Takes a canvas and a model-view association from the Spring context under the names
        /// NewCanvas and NewModelViewAssociation; objects of another type arrive as null. Build
        /// passes an EmbeddedFlowEditingContext and so uses the private overload instead.
        /// </summary>
        public DataflowController CreateNewDataflowController(Dataflow dataflow)
        {
            CanvasControl canvasControl = ApplicationContext.GetObject("NewCanvas") as CanvasControl;
            ModelViewAssociation modelViewAssociation = ApplicationContext.GetObject("NewModelViewAssociation") as ModelViewAssociation;
            return _dataflowControllerFactory.CreateDataflowController(dataflow, canvasControl, modelViewAssociation);
        }
    }
}
