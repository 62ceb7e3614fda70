/*
 * Builds the embedded-flow stage model that stands for a group of selected stages, and keeps its
 * ports in step with the Input and Output built-ins inside the child flow. Build creates the
 * stage, stores the child dataflow and its serialized view, then gives it one port per external
 * connection of the boundary stages. Ports are handed out in traversal order, each taking the name
 * and schema of the next built-in of matching kind. The three UpdateOnBuiltIn methods react when a
 * built-in is dropped, removed or changed inside the child flow. They update the model stage, its
 * canvas node and the association between their ports together. EmbeddedFlowStageConverter walks
 * the same stages in the same order to reroute channels, so both traversals must stay aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    /// <summary>
    /// Builds embedded flow stage.
    /// </summary>
    public class EmbeddedFlowStageBuilder
    {
        #region Properties

        /// <summary>
        /// Creates the stage from its registered stage name.
        /// </summary>
        public StageFactory StageFactory { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// selectedStages maps canvas node IDs to Stage objects for every grouped stage; the input
        /// and output lists hold only the boundary stages whose ports may face outside the group.
        /// </summary>
        public Stage Build(ViewSerializer viewSerializer, DataflowController childController, Hashtable selectedStages, IEnumerable<Stage> selectedInputStages, IEnumerable<Stage> selectedOutputStages)
        {
            var stage = StageFactory.CreateStage(Elvizo.ESD.Dataflows.Stages.EmbeddedFlow.GetStageName());

            // Name must be set to subflowID. 
            // It is used as key when mapping the selected stages.
            stage.Name = childController.Dataflow.Metadata.ID;
            
            stage.ChildDataflow = childController.Dataflow;
            // The serialized view travels with the stage so the child canvas layout can later be
            // rebuilt from ChildViewData.
            stage.ChildViewData = viewSerializer.Serialize(childController);

            ClientInterfaces.IDataflowNode[] nodes = childController.Dataflow.Structure.Nodes;
            // Built-ins keep the order of Structure.Nodes, and that order decides which external
            // port is paired with which built-in.
            List<Input> inputs = GetBuildInInput(nodes);
            List<Output> outputs = GetBuildInOutput(nodes);

            AddInputPorts(stage, selectedInputStages, inputs, selectedStages);
            AddOutputPorts(stage, selectedOutputStages, outputs, selectedStages);
            return stage;
        }

        /// <summary>
        /// Responsible for adding an input or output built-in port after it was dropped on canvas.
        /// The server is not aware of the added port. So model must updated.
        /// For example: drag and drop an input built-in to embedded flow input stage. This will
        /// cause a new port to be added to the embedded flow input stage.
        /// </summary>
        public void UpdateOnBuiltInDrop(DataflowInterface dataflowInterface,
                                        string embeddedStageName,
                                        Dataflow parentFlow,
                                        DataflowController controller)
        {
            // The stage is found by name in the parent flow, and the association then gives its
            // canvas node; without a CanvasNode nothing is changed.
            var embeddedStage = parentFlow.Structure.FindStageByName(embeddedStageName);
            var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(embeddedStage) as CanvasNode;
            if (canvasObject == null)
            {
                return;
            }

            var portName = dataflowInterface.Name;
            // The new model port has name and label both set to the built-in's name and carries no
            // schema.
            var newPort = CreatePort(portName, portName);
            var isInput = dataflowInterface is Input;
            // MakePort is told which side the port is for; the cast leaves canvasPort null if
            // another kind of object comes back.
            var canvasPort = canvasObject.MakePort(isInput) as CanvasPort;
            if (canvasPort != null)
            {
                canvasPort.Name = portName;
            }
            if (isInput)
            {
                // Input ports go on the node's left edge and output ports on its right, in both
                // the model and the canvas.
                embeddedStage.AddInputPort(newPort);
                canvasObject.AddLeftPort(canvasPort);
            }
            else if(dataflowInterface is Output)
            {
                embeddedStage.AddOutputPort(newPort);
                canvasObject.AddRightPort(canvasPort);
            }

            // This association is what UpdateOnBuiltInRemoved uses later to find the canvas port
            // from the model port.
            controller.ModelViewAssociation.AddAssociation(canvasPort, newPort);
        }

        /// <summary>
        /// Responsible for removing an input or output built-in port after it was removed from the canvas.
        /// The server is not aware of the removed port. So model must be updated.
        /// For example: drag and drop an input built-in from embedded flow input stage. This will
        /// cause an existing port to be removed from the embedded flow input stage.
        /// </summary>
        public void UpdateOnBuiltInRemoved(DataflowInterface dataflowInterface,
                                           string embeddedStageName,
                                           Dataflow parentFlow,
                                           DataflowController controller)
        {
            var associations = controller.ModelViewAssociation;
            var embeddedStage = parentFlow.Structure.FindStageByName(embeddedStageName);
            var canvasObject = associations.GetAssociatedCanvasObject(embeddedStage) as CanvasNode;
            if (canvasObject == null)
            {
                return;
            }

            var inputName = dataflowInterface.Name;
            var isInput = dataflowInterface is Input;
            // The model port is matched by Name against the built-in's name; only the first match
            // is taken.
            var dataflowPort = (isInput ? embeddedStage.InputPorts : embeddedStage.OutputPorts).FirstOrDefault(port => port.Name.Equals(inputName));
            var canvasPort = associations.GetAssociatedCanvasObject(dataflowPort) as CanvasPort;
            // Both halves must exist; if either is missing, neither the canvas nor the model is
            // changed.
            if (dataflowPort != null && canvasPort != null)
            {
                associations.RemoveAssociation(canvasPort, dataflowPort);
                if (isInput)
                {
                    canvasObject.RemoveInputPort(canvasPort);
                    embeddedStage.RemoveInputPort(dataflowPort);
                }
                else if (dataflowInterface is Output)
                {
                    canvasObject.RemoveOutputPort(canvasPort);
                    embeddedStage.RemoveOutputPort(dataflowPort);
                }
            }
        }

        /// <summary>
        /// Brings the fields of the embedded stage's port in line with a changed built-in. Unlike
        /// removal, the port is matched by its Label, and only ports that are Port instances are
        /// checked.
        /// </summary>
        public void UpdateOnBuiltInChanged(DataflowInterface dataflowInterface,
                                           string embeddedStageName,
                                           Dataflow parentFlow,
                                           DataflowController controller)
        {
            var associations = controller.ModelViewAssociation;
            var embeddedStage = parentFlow.Structure.FindStageByName(embeddedStageName);
            if (!(associations.GetAssociatedCanvasObject(embeddedStage) is CanvasNode))
            {
                return;
            }
            var dataflowPorts = (dataflowInterface is Input) ? embeddedStage.InputPorts : embeddedStage.OutputPorts;
            var interfaceFields = dataflowInterface.Fields;
            for(var i = 0; i < dataflowPorts.Length; i ++)
            {
                var portFromNode = dataflowPorts[i] as Port;
                if (portFromNode != null && portFromNode.Label.Equals(dataflowInterface.Name))
                {
                    // Fields have to removed and added consecutively to ensure they are in the same order.
                    var portFields = portFromNode.PortSchema.fields;
                    // Deletions are sent first, then additions, then modifications. Each call
                    // compares the port's current fields with the interface's fields and gets its
                    // own list copies of both.
                    FieldChangedNotifier.SendFieldDeletedNotifications(portFields.ToList(), interfaceFields.ToList(), portFromNode);
                    FieldChangedNotifier.SendFieldAddedNotifications(portFields.ToList(), interfaceFields.ToList(), portFromNode);
                    FieldChangedNotifier.SendFieldModifiedNotifications(portFields.ToList(), interfaceFields.ToList(), portFromNode);
                    
                    // Sanity check, fields must be the same between built-in interface and embedded flow port.
                    if(portFields.Count != interfaceFields.Count)
                    {
                        // Equal counts keep whatever the notifiers left in place. Otherwise the
                        // list is rebuilt: for example, a port with 3 fields and an interface with
                        // 2 ends with exactly the interface's 2 fields, in interface order.
                        portFields.Clear();
                        foreach (IField field in interfaceFields)
                        {
                            portFields.Add(field);
                        }
                    }

                    // A built-in will be found only once, no need to look further.
                    break;
                }
            }
        }

        private static List<Input> GetBuildInInput(IEnumerable<ClientInterfaces.IDataflowNode> nodes)
        {
            // OfType keeps node order and drops every node that is not an Input.
            return nodes.OfType<Input>().ToList();
        }

        private static List<Output> GetBuildInOutput(IEnumerable<ClientInterfaces.IDataflowNode> nodes)
        {
            return nodes.OfType<Output>().ToList();
        }

        /// <summary>
        /// count indexes the next unused Input built-in and advances only when a port is added.
        /// Example: stage A has port a1 fed from outside and a free port a2, and stage B has b1 fed
        /// from a selected stage. With two built-ins, a1 gets inputs[0], a2 gets inputs[1], and b1
        /// gets nothing.
        /// </summary>
        private void AddInputPorts(Stage newStage, IEnumerable<Stage> selectedInputStages,
                                   List<Input> inputs, Hashtable selectedStages)
        {
            var count = 0;
            foreach (var stage in selectedInputStages)
            {
                var ports = stage.InputPorts;
                // A stage with no input ports contributes nothing and does not move count.
                if (ports == null || ports.Length == 0)
                {
                    continue;
                }

                foreach (var port in ports)
                {
                    // A port is skipped when its data comes from inside the group, or when every
                    // Input built-in has already been used.
                    if (!NeedInputPort(port, selectedStages) || inputs.Count - 1 < count)
                    {
                        continue;
                    }

                    var builtInInput = inputs[count];
                    var newPort = CopyPort(port, builtInInput);
                    newStage.AddInputPort(newPort);

                    count++;
                }
            }
        }

        private void AddOutputPorts(Stage newStage, IEnumerable<Stage> selectStages,
                                    List<Output> outputs, Hashtable selectedStages)
        {
            var count = 0;
            foreach (var stage in selectStages)
            {
                var ports = stage.OutputPorts;
                if (ports == null || ports.Length == 0)
                {
                    continue;
                }

                foreach (var port in ports)
                {
                    // Report ports never receive a counterpart, and they do not advance count.
                    if (port.IsReport || !NeedOutputPort(port, selectedStages) || outputs.Count - 1 < count)
                    {
                        continue;
                    }

                    // As with inputs, extra external outputs beyond the number of Output
                    // built-ins are skipped.
                    var builtInOutput = outputs[count];
                    var newPort = CopyPort(port, builtInOutput);
                    newStage.AddOutputPort(newPort);

                    count++;
                }
            }
        }

        /// <summary>
        /// An input port needs an outside counterpart unless its channel comes from a selected
        /// stage; a free port, or a channel with no source port, counts as needed.
        /// </summary>
        private bool NeedInputPort(ClientInterfaces.IDataflowPort port, Hashtable selectedStages)
        {
            var isNeeded = true;
            var inputChannel = port.Channel;
            if (inputChannel != null)
            {
                var fromPort = inputChannel.FromPort;
                if (fromPort != null)
                {
                    var fromNode = fromPort.DataflowNode;
                    if (IsNodeSelected(selectedStages, fromNode))
                    {
                        isNeeded = false;
                    }
                }
            }

            return isNeeded;
        }

        /// <summary>
        /// Mirror of NeedInputPort: the port is not needed only when its channel leads into a
        /// selected stage.
        /// </summary>
        private bool NeedOutputPort(ClientInterfaces.IDataflowPort port, Hashtable selectedStages)
        {
            var isNeeded = true;
            var outputChannel = port.Channel;
            if (outputChannel != null)
            {
                var toPort = outputChannel.ToPort;
                if (toPort != null)
                {
                    var toNode = toPort.DataflowNode;
                    if (IsNodeSelected(selectedStages, toNode))
                    {
                        isNeeded = false;
                    }
                }
            }

            return isNeeded;
        }

        /// <summary>
        /// Compares the node's ID with the ID of every Stage value in the table by linear scan;
        /// keys are not used and non-Stage values are ignored.
        /// </summary>
        private bool IsNodeSelected(Hashtable selectedStages, ClientInterfaces.IDataflowNode node)
        {
            return selectedStages.Cast<DictionaryEntry>().Select(
                entry => entry.Value as Stage).Any(
                    selectedStage => selectedStage != null && selectedStage.ID == node.ID);
        }

        /// <summary>
        /// The copy keeps the original port's Dynamic and Optional flags but takes its name, label
        /// and schema from the built-in. An original that is not a Port yields null.
        /// </summary>
        private ClientInterfaces.IDataflowPort CopyPort(ClientInterfaces.IDataflowPort originalPort, DataflowInterface dataflowInterface)
        {
            var name = dataflowInterface.Name;
            Port copiedPort = null;
            if (originalPort is Port)
            {
                var schema = CreatePortSchema(dataflowInterface);
                copiedPort = new Port(
                    new PortSpecification
                    {
                        label = name,
                        name = name,
                        Dynamic = originalPort.IsDynamic,
                        Optional = originalPort.IsOptional,
                        schema = schema
                    });
            }

            return copiedPort;
        }

        private Schema CreatePortSchema(DataflowInterface dataflowInterface)
        {
            // A new collection holds the built-in's field objects, so clearing or adding on the
            // port's field list does not change the built-in's own list.
            var fields = new FieldCollection();
            foreach (IField field in dataflowInterface.Fields)
            {
                fields.Add(field);
            }
            return new Schema() { fields = fields };
        }

        /// <summary>
        /// Used for ports added after a drop; name and label are supplied separately, though the
        /// only caller passes the same value for both.
        /// </summary>
        private ClientInterfaces.IDataflowPort CreatePort(string portName, string portLabel)
        {
            return new Port(
                new PortSpecification()
                {
                    label = portLabel,
                    name = portName
                });
        }

        #endregion
    }
}
