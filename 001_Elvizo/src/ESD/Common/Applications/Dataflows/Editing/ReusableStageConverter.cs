using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.BuiltIns.Models;
using Elvizo.ESD.Dataflows.Events.Versioning;
using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL.DataTypes;
using log4net;
using DataflowType = Elvizo.ESD.Dataflows.DataflowType;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    /// <summary>
    /// Convert a stage into a reusable stage
    /// </summary>
    public class ReusableStageConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ReusableStageConverter));
        /// <summary>
        /// The starting X location for the canvas node
        /// </summary>
        private const int XStart = 40;
        /// <summary>
        /// The Starting Y Location for the canvas node
        /// </summary>
        private const int YStart = 40;
        /// <summary>
        /// The height for the canvas node
        /// </summary>
        private const int YHeight = 40;
        /// <summary>
        /// The width for the canvas node
        /// </summary>
        private const int XWidth = 120;

        /// <summary>
        /// Factory for building stages
        /// </summary>
        private readonly StageFactory StageFactory;
        /// <summary>
        /// Factory for built in nodes, input and output
        /// </summary>
        private readonly BuiltInNodeFactory BuiltInNodeFactory;
        /// <summary>
        /// Factory for canvas objects
        /// </summary>
        private readonly CanvasObjectBuilder CanvasObjectBuilder;
        /// <summary>
        /// Dataflow id helper for generating new ids
        /// </summary>
        private readonly DataflowIDHelper DataflowIdHelper;
        /// <summary>
        /// Factory for creating a transaction editing context with both old dataflow controller and new dataflow controller
        /// </summary>
        public EditingContextFactory EditingContextFactory { get; set; }
        /// <summary>
        /// Connector used to replace the old stage with the new stage
        /// </summary>
        public StageConnector StageConnector { get; set; }
        /// <summary>
        /// Save helper to save the new dataflow for later use
        /// </summary>
        public DataflowSaveHelper DataflowSaveHelper { get; set; }
        /// <summary>
        /// Mechanism for copy stage
        /// </summary>
        public StageCopier StageCopier { get; set; }
        /// <summary>
        /// The old stage
        /// </summary>
        public Stage OldStage { get; set; }
        /// <summary>
        /// The new stage
        /// </summary>
        public Stage NewStage { get; set; }


        /// <summary>
        /// Reusable stage converter
        /// </summary>
        /// <param name="stageFactory"></param>
        /// <param name="builtInNodeFactory"></param>
        /// <param name="canvasObjectBuilder"></param>
        /// <param name="dataflowIdHelper"></param>
        public ReusableStageConverter(StageFactory stageFactory,
                                        BuiltInNodeFactory builtInNodeFactory,
                                        CanvasObjectBuilder canvasObjectBuilder,
                                        DataflowIDHelper dataflowIdHelper)
        {
            // The collaborators are assigned through properties after construction. Convert needs
            // StageCopier, StageConnector and EditingContextFactory set before it is called, and
            // it skips saving if DataflowSaveHelper stays null.
            StageCopier = null;
            DataflowSaveHelper = null;
            EditingContextFactory = null;
            StageConnector = null;
            if (stageFactory == null) { throw new ArgumentNullException("stageFactory"); }

            if (builtInNodeFactory == null) { throw new ArgumentNullException("builtInNodeFactory"); }

            if (canvasObjectBuilder == null) { throw new ArgumentNullException("canvasObjectBuilder"); }

            if (dataflowIdHelper == null) { throw new ArgumentNullException("dataflowIdHelper"); }

            StageFactory = stageFactory;
            BuiltInNodeFactory = builtInNodeFactory;
            CanvasObjectBuilder = canvasObjectBuilder;
            DataflowIdHelper = dataflowIdHelper;
        }

        /// <summary>
        /// Convert the stage into a sub flow and save the sub flow
        /// </summary>
        /// <param name="controller">Controller for old dataflow</param>
        /// <param name="stage">Stage to convert</param>
        /// <returns>True if it successful and false otherwise</returns>
        public bool Convert(DataflowController controller, Stage stage)
        {
            var successful = false;

            var savedSuccessful = false;
            DataflowEditingContext newContext = null;
            try
            {
                var node = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
                // If the stage has no canvas node, nothing is created and the method returns
                // false.
                if (node != null)
                {
                    newContext = CreateSubflow(controller, stage, node);
                    // A null context means no dataflow ID could be assigned, and nothing has been
                    // saved yet, so there is nothing to roll back.
                    if (newContext == null) { return false; }

                    // save the new dataflow
                    if (DataflowSaveHelper != null)
                    {
                        // The flow id was set when it created the new dataflow , and since save is async, checking as soon as it returned
                        // would result into the FlowId not set since it was still in the process of saving
                        savedSuccessful = DataflowSaveHelper.Save(newContext, new SaveOptions { DefaultName = newContext.UIContainer.FlowID }).Success;
                    }

                    // Save was successful
                    if (savedSuccessful)
                    {
                        // Versioning and exposing run only after a successful save, because they
                        // work on the saved definition. A failed expose throws, which sends
                        // control to the catch block and deletes the saved sub-flow.
                        UpdateEventsForEditingContext(newContext);
                        // The saved sub-flow's ID is used as the stage type name for the reference
                        // that replaces the old stage.
                        var name = newContext.DataflowController.Dataflow.Metadata.ID;
                        ReplaceStage(name, controller, stage, node);
                        successful = true;
                        // Runs after success is set, so an exception here still rolls back the
                        // save and reports failure.
                        UpdateDocumentTreeView(newContext);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(String.Format("Error during Convert(): {0}", ex));
                // Only a saved sub-flow is rolled back; failures before the save just leave the
                // new editing context unsaved. The old dataflow may already be partly changed if
                // ReplaceStage threw midway, and this block does not undo that.
                if (savedSuccessful)
                {
                    // Deletes the saved sub-flow by its ID so a failed conversion does not leave a
                    // stray reusable flow behind.
                    Rollback(newContext);
                    // Revalidates the original stage path so the designer shows its state after
                    // the failed conversion.
                    newContext.EventHelper.FireEvent(new ValidateEvent { Path = stage.Name });
                    successful = false;
                }
            }
            return successful;
        }

        /// <summary>
        /// Updates the document tree view to show the change when a stage is converted to reusable
        /// </summary>
        /// <param name="context"></param>
        private void UpdateDocumentTreeView(DataflowEditingContext context)
        {
            var evt = new UpdateDocumentTreeEvent(context);
            context.EventMediator.FireEvent(evt);
        }

        /// <summary>
        /// Rollback by deleting the saved dataflow
        /// Need to be in a transaction and no need to rollback the fileexplorer nodes since there was none
        /// added at the time stage is converted into reusable on the canvas
        /// </summary>
        /// <param name="context"></param>
        public void Rollback(DataflowEditingContext context)
        {
            var helper = new DataflowServiceHelper();
            var name = context.DataflowController.Dataflow.Metadata.ID;
            helper.DeleteDataflow(name);
            context.EventMediator.FireEvent(new RefreshEvent());
        }

        /// <summary>
        /// Create a sub flow based off of the given stage
        /// </summary>
        /// <param name="controller">Controller for old dataflow</param>
        /// <param name="stage">Stage to convert</param>
        /// <param name="canvasNode">To get the name of the stage int the sub flow and to display correctly</param>
        /// <returns>Editing context for the new sub flow</returns>
        private DataflowEditingContext CreateSubflow(DataflowController controller, Stage stage, CanvasNode canvasNode)
        {
            var newContext = EditingContextFactory.CreateEditingContext(DataflowType.Subflow);
            // The sub-flow is marked exposed so it can later be referenced as a reusable stage.
            newContext.DataflowController.Dataflow.Metadata.Exposed = true;
            var labelText = canvasNode.Label.Text;
            // The ID is taken from the stage's canvas label. Conversion is abandoned before any
            // nodes are added if no ID can be produced.
            if (!DataflowIdHelper.GetDataflowID(newContext.DataflowController.Dataflow.Metadata as DataflowMetadata, false, labelText)) { return null; }

            AddNodesInSubflow(newContext, controller, stage);
            return newContext;
        }

        /// <summary>
        /// Add the stages, input and output nodes as needed in the new sub flow
        /// </summary>
        /// <param name="context"></param>
        /// <param name="controller"></param>
        /// <param name="stage"></param>
        private void AddNodesInSubflow(DataflowEditingContext context, DataflowController controller, Stage stage)
        {
            // The sub-flow gets its own copy of the stage, so the original stays in the old
            // dataflow until ReplaceStage swaps it out.
            var newStage = StageCopier.CopyStage(stage);
            // The copied node is placed at the computed position in the new flow. The original
            // node's location is not reused.
            var stageNode = StageCopier.CopyCanvasNode(newStage, GetNewStagePosition(newStage), controller.Canvas);
            StageCopier.AddNode(context.DataflowController, stageNode, newStage);
            // Inputs are added before outputs. Both use the original stage to decide which ports
            // become endpoints.
            AddInputNodes(newStage, context.DataflowController, stageNode, stage);
            AddOutputNodes(newStage, context.DataflowController, stageNode, stage);
        }

        /// <summary>
        /// Update events as needed to save the newly created sub flow, and to validate the dataflow
        /// </summary>
        /// <param name="context"></param>
        public void UpdateEventsForEditingContext(DataflowEditingContext context)
        {
            var addVersionEvent = new AddVersionEvent(context.ToFlowDefinition());
            context.EventMediator.FireEvent(addVersionEvent);
            var versionExposeToggleEvent = new VersionExposeToggleEvent(addVersionEvent.Version, true)
            {
                ValidateControlPane = context.DataflowValidationHelper.ValidateControlPane
            };
            context.EventMediator.FireEvent(versionExposeToggleEvent);
            // A null result means no handler reported an outcome. It is treated the same as a
            // failed expose.
            if (versionExposeToggleEvent.Exposed == null || versionExposeToggleEvent.Exposed == false)
            {
                MessageBox.ShowError(Resources.UnableToExposeSubflow);
                // Thrown so Convert rolls back the already saved sub-flow; the user has already
                // been shown the error.
                throw new InvalidOperationException("Expose of subflow failed.");
            }

            context.EventMediator.FireEvent(new RefreshEvent());
        }

        /// <summary>
        /// Create the new stage, remove the old one and replace it with the new stage with a new canvas node
        /// </summary>
        /// <param name="name"></param>
        /// <param name="controller"></param>
        /// <param name="stage"></param>
        /// <param name="canvasNode"></param>
        public void ReplaceStage(string name, DataflowController controller, Stage stage, CanvasNode canvasNode)
        {
            var newStage = StageFactory.CreateStage(name);
            newStage.Name = name;
            // The name is registered as taken in the old dataflow so later generated stage names
            // do not clash with it.
            controller.NamingManager.AddExistingName(name);
            // The reference node reuses the old node's location, so it appears where the converted
            // stage was.
            var newNode = StageCopier.CreateCanvasNode(newStage, newStage.StageMetadata.StageInfo.Name, name, canvasNode.Location.X, canvasNode.Location.Y, newStage.StagePainter, controller.Canvas);
            StageConnector.ReplaceStage(stage, newStage, controller, newNode);
            // Recorded only after StageConnector succeeds, so callers can see which stages were
            // swapped.
            OldStage = stage;
            NewStage = newStage;
        }

        /// <summary>
        /// Find the position for the new node to be placed next to the converted stage
        /// </summary>
        /// <param name="newStage">Get the number of input and output ports</param>
        /// <returns>Point to place the new node at</returns>
        private static Point GetNewStagePosition(Stage newStage)
        {
            var maxPortNum = Math.Max(newStage.InputPorts.Length, newStage.OutputPorts.Length);
            // Integer arithmetic: with 3 ports, 40 + (3-1)*40/2 = 80; with 1 port, y = 40. This
            // roughly centres the copied stage against the column of endpoint nodes, which are
            // stacked YHeight apart starting at the stage's own Y. A stage with no ports gives 40
            // + (-1)*40/2 = 20.
            var y = YStart + (maxPortNum-1)*YHeight/ 2;
            return new Point(XStart + XWidth, y);
        }

        /// <summary>
        /// Add output nodes at the very begining with index of 0
        /// </summary>
        /// <param name="newStage"></param>
        /// <param name="controller"></param>
        /// <param name="stageNode"></param>
        /// <param name="originalStage"></param>
        private void AddOutputNodes(Stage newStage, DataflowController controller, CanvasNode stageNode, Stage originalStage)
        {
            AddOutputNodes(newStage, controller, stageNode, originalStage, 0);
        }

        /// <summary>
        /// Add all likely output nodes based off of the given info
        /// </summary>
        /// <param name="newStage"></param>
        /// <param name="controller"></param>
        /// <param name="stageNode"></param>
        /// <param name="originalStage"></param>
        /// <param name="index" >The index where the naming should start with</param>
        /// <remarks>Summary of the output nodes
        ///       - name of the output node is "Output + index if index > 0"
        ///       - model ( if dataflow interface model )
        ///             all stage fields
        ///             all port fields
        ///             all custom port fields
        ///       - label is same as the name
        ///       - name is the rearranged name of the label
        /// </remarks>
        public void AddOutputNodes(Stage newStage, DataflowController controller, CanvasNode stageNode, Stage originalStage, int index)
        {
            var tempIndex = index;
            var portIndex = 0;
            foreach (Port port in newStage.OutputPorts)
            {
                // The match is found by label and is used only to copy extra fields. This differs
                // from CanAddPort, which matches by name.
                var oldPort = GetOldOtherPort(port, originalStage.OutputPorts);
                // Ports that get no endpoint still advance portIndex, so canvas rows and port
                // indices stay aligned with the stage's ports.
                if (CanAddPort(port, originalStage.OutputPorts))
                {
                    var outputName = Resources.OutputName;
                    // The first endpoint gets the plain name; later ones are numbered from 2. For
                    // example, with index 0 the names are "Output", "Output 2", "Output 3".
                    if (tempIndex > 0)
                    {
                        outputName += " " + (tempIndex + 1);
                    }
                    var outputNode = CreateOutputNode(outputName, port, controller.Dataflow, oldPort);
                    // The node's Name is replaced by a generated label, which the canvas shows too.
                    outputNode.Name = controller.GenerateStageLabel(outputNode);
                    var link = AddOutputLinkToModel(controller, outputNode, port);
                    var x = stageNode.Location.X + XWidth;
                    var y = stageNode.Location.Y + YHeight * portIndex;
                    var canvasNode = CreateBuiltInCanvasNode(outputNode.Name, x, y, outputNode.StagePainter, false, controller.Canvas);
                    StageCopier.AddNodeToCanvas(controller, canvasNode, outputNode);
                    // portIndex counts every output port, not just those that got an endpoint, so
                    // it matches the stage node's canvas port order.
                    var canvasLink = controller.Canvas.CreateLink(stageNode.OutputCanvasPorts[portIndex], canvasNode.InputCanvasPorts[0]) as CanvasLink;
                    StageConnector.AddLinkToCanvas(controller, canvasLink, link);
                    tempIndex++;
                }
                portIndex++;
            }
        }

        /// <summary>
        /// Add input nodes at the very begining with index of 0
        /// </summary>
        /// <param name="newStage"></param>
        /// <param name="controller"></param>
        /// <param name="stageNode"></param>
        /// <param name="originalStage"></param>
        private void AddInputNodes(Stage newStage, DataflowController controller, CanvasNode stageNode, Stage originalStage)
        {
            AddInputNodes(newStage, controller, stageNode, originalStage, 0);
        }

        /// <summary>
        /// Add all likely input nodes based off of the given info
        /// </summary>
        /// <param name="newStage"></param>
        /// <param name="controller"></param>
        /// <param name="stageNode"></param>
        /// <param name="originalStage"></param>
        /// <param name="index" >The index where the naming should start with</param>
        /// <remarks>Summary of the output nodes
        ///       - name of the input node is "Input + index if index > 0"
        ///       - model ( if dataflow interface model )
        ///             all stage fields
        ///             all port fields
        ///             all custom port fields
        ///       - label is same as the name
        ///       - name is the rearranged name of the label
        /// </remarks>
        public void AddInputNodes(Stage newStage, DataflowController controller, CanvasNode stageNode, Stage originalStage, int index)
        {
            var tempIndex = index;
            var portIndex = 0;
            foreach (Port port in newStage.InputPorts)
            {
                var oldPort = GetOldOtherPort(port, originalStage.InputPorts);
                if (CanAddPort(port, originalStage.InputPorts))
                {
                    var inputName = Resources.InputName;
                    if (tempIndex > 0)
                    {
                        inputName += " " + (tempIndex + 1);
                    }
                    var inputNode = CreateInputNode(inputName, port, controller.Dataflow, oldPort);
                    inputNode.Name = controller.GenerateStageLabel(inputNode); 
                    var link = AddInputLinkToModel(controller, inputNode, port);
                    var x = stageNode.Location.X - XWidth;
                    var y = stageNode.Location.Y + YHeight * portIndex;
                    // Input nodes sit one width to the left of the stage. If the stage is high
                    // enough that the shifted row would be negative, the row falls back to being
                    // measured from YStart. Only Y is corrected here, not X.
                    if (y < 0) { y = YStart + YHeight*portIndex; }

                    var canvasNode = CreateBuiltInCanvasNode(inputNode.Name, x, y, inputNode.StagePainter, true, controller.Canvas);
                    StageCopier.AddNodeToCanvas(controller, canvasNode, inputNode);
                    // The new input's single output port is linked to the stage's input port at
                    // the same position as the model port.
                    var canvasLink = controller.Canvas.CreateLink(canvasNode.OutputCanvasPorts[0], stageNode.InputCanvasPorts[portIndex]) as CanvasLink;
                    StageConnector.AddLinkToCanvas(controller, canvasLink, link);
                    tempIndex++;
                } 
                portIndex++;
            }
        }

        /// <summary>
        /// Get the other input or output port depending on the usage
        /// </summary>
        /// <param name="newPort"></param>
        /// <param name="originalPorts"></param>
        /// <returns></returns>
        private static IDataflowPort GetOldOtherPort(Port newPort, IEnumerable<IDataflowPort> originalPorts)
        {
            // Only ports that are still linked on the original stage count, so unconnected ports
            // give null and add no extra fields.
            return originalPorts.FirstOrDefault(originalPort => originalPort.Label.Equals(newPort.Label) && originalPort.GetOtherNode() != null);
        }

        /// <summary>
        /// Check to see if we should add this port as an input or output node
        /// </summary>
        /// <param name="port">Port to check</param>
        /// <param name="originalPorts">Ports from the orignial stage</param>
        /// <returns></returns>
        private static bool CanAddPort(Port port, IEnumerable<IDataflowPort> originalPorts)
        {
            var canAdd = false;
            // An optional port gets an endpoint only if the same-named optional port on the
            // original stage was connected. A required port gets one unless it is a report port or
            // is already wired to a channel inside the sub-flow.
            if (port.IsOptional)
            {
                foreach (var originalPort in originalPorts)
                {
                    if (originalPort.Name.Equals(port.Name) && originalPort.IsOptional && originalPort.GetOtherNode() != null) { canAdd = true; }
                } 
            }
            else
            {
                if (!port.IsReport && port.Channel == null) { canAdd = true; }
            }
            return canAdd;
        }

        /// <summary>
        /// Add the link to the model
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="input"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private static IDataflowChannel AddInputLinkToModel(DataflowController controller, Input input, Port port)
        {
            controller.Dataflow.AddNode(input);
            // The node has to be in the dataflow before a channel can attach to its port.
            return controller.Dataflow.AddChannel(input.OutputPorts[0], port);
        }

        /// <summary>
        /// Add the link to the model
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="output"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private static IDataflowChannel AddOutputLinkToModel(DataflowController controller, Output output, Port port)
        {
            controller.Dataflow.AddNode(output);
            return controller.Dataflow.AddChannel(port, output.InputPorts[0]);
        }

        /// <summary>
        /// Create an output node based off of the given info
        /// </summary>
        /// <param name="outputName">Name for output node</param>
        /// <param name="port">Port from new stage for get fields from</param>
        /// <param name="dataflow">Dataflow for the output node to live in</param>
        /// <param name="oldPort">Port from old stage</param>
        /// <returns>The built output</returns>
        private Output CreateOutputNode(string outputName, Port port, Dataflow dataflow, IDataflowPort oldPort)
        {
            var output = BuiltInNodeFactory.CreateOutput();
            output.DataflowInfo = new DataflowInfo(dataflow);
            InitializeNode(outputName, output, port, oldPort, false);
            return output;
        }

        /// <summary>
        /// initialize the given node
        /// </summary>
        /// <param name="outputName">Name for output node</param>
        /// <param name="node">DataflowInterface node to init</param>
        /// <param name="port">Port from new stage for get fields from</param>
        /// <param name="oldPort">Port from old stage</param>
        /// <param name="isInput">To see if it is input or output port</param>
        private static void InitializeNode(string outputName, DataflowInterface node, Port port, IDataflowPort oldPort, bool isInput)
        {
            node.Name = outputName;
            FieldCollection currentSchema = null;
            var model = node.Model as DataflowInterfaceModel;
            if (model != null)
            {
                model.DataflowNode = node;
                // Interface fields are copied with their type forced to "string", and null entries
                // are skipped.
                var interfaceSchema = model.AllFields();
                currentSchema = new FieldCollection();
                if (interfaceSchema != null)
                {
                    foreach (IField field in interfaceSchema)
                    {
                        if (field != null)
                        {
                            var f = new Field(field)
                            {
                                FieldType = new SimpleFieldType("string")
                            };
                            currentSchema.Add(f);
                        }
                    }
                }
                model.InterfaceFields = currentSchema;
            }
            // Port fields go into node.Fields as given. They are added to the interface schema
            // only when no field with that name is there yet, so an earlier field wins a name
            // clash.
            foreach (var f in port.PortFields)
            {
                node.Fields.Add(f);
                if (currentSchema != null && currentSchema.FindByName(f.Name) == null)
                {
                    currentSchema.Add(f);
                }
            }

            if (oldPort != null)
            {
                // Fields reaching the original port from the rest of the old flow are carried over
                // as custom fields. Each one is a fresh copy, and duplicates by name are not added
                // to the schema.
                var fields = isInput ? FieldHelper.FindInputFieldsThisPortOnly(oldPort) : FieldHelper.FindOutputFieldsThisPortOnly(oldPort);
                foreach (IField field in fields)
                {
                    var f = new Field(field);
                    if (model != null)
                    {
                        var modelFields = model.CustomFields;
                        if (modelFields != null)
                        {
                            modelFields.Add(f);
                        }
                    }
                    if (currentSchema != null && currentSchema.FindByName(field.Name) == null)
                    {
                        currentSchema.Add(f);
                    }
                }
            }

            if (currentSchema != null)
            {
                // An endpoint with an empty schema is flagged as unconfigured. If the model is not
                // a DataflowInterfaceModel, the cue is left unchanged.
                UpdateVisualCue(node.StagePainter, currentSchema.Count > 0);
            }
        }

        /// <summary>
        /// Update the visual cue based off of the config
        /// </summary>
        /// <param name="painter"></param>
        /// <param name="hasConfig"></param>
        private static void UpdateVisualCue(IPainter painter, bool hasConfig)
        {
            var statusPainter = painter as StatusPainter;
            if (statusPainter != null)
            {
                // Painters other than StatusPainter have no configuration cue, so they are left
                // unchanged.
                statusPainter.StageUnConfig = !hasConfig;
            }
        }

        /// <summary>
        /// Create an input node
        /// </summary>
        /// <param name="inputName">Name for input node</param>
        /// <param name="port">Port from new stage for get fields from</param>
        /// <param name="dataflow">Dataflow for the output node to live in</param>
        /// <param name="oldPort">Port from old stage</param>
        /// <returns>The built input</returns>
        private Input CreateInputNode(string inputName, Port port, Dataflow dataflow, IDataflowPort oldPort)
        {
            var input = BuiltInNodeFactory.CreateInput();
            input.DataflowInfo = new DataflowInfo(dataflow);
            InitializeNode(inputName, input, port, oldPort, true);
            return input;
        }

        /// <summary>
        /// Create the canvas node for the built node with the given label
        /// </summary>
        /// <param name="label"></param>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="painter"></param>
        /// <param name="input"></param> 
        /// <returns></returns>
        private CanvasNode CreateBuiltInCanvasNode(string label, float xPos, float yPos, IPainter painter, bool input, ICanvasFactory canvas)
        {
            var node = CanvasObjectBuilder.BuildCanvasNode(new BuiltInSpec(input), canvas);
            node.Location = new PointF(xPos, yPos);
            node.Painter = painter;
            // Text is set before SetImage so the rendered image picks up the label.
            node.Text = label;
            node.SetImage();
            return node;
        }
    }
}
