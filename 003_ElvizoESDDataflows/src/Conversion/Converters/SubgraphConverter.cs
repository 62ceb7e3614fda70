/*
 * Carries the child dataflows nested inside stages through the same two conversions, reusing the
 * whole DataflowConverters list on each child. Saving finds, for each Stage with a ChildDataflow,
 * its already-built StageDefinition and builds a CHILD definition from the child's metadata. It
 * runs every converter on that definition and, for non-embedded stages, points the child's single
 * input and output interfaces at the channels touching the stage before attaching the definition.
 * Loading creates a child Dataflow sharing EventMediator and ChannelFactory and runs every
 * converter into it. For non-embedded stages it then removes the Input and Output built-ins and
 * reconnects their channels straight to the stage's first ports. The properties must be set before
 * either call, and childDefinitionhelper carries state from CreateInputOutput to the connect
 * methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.SAL.DataTypes;
using log4net;
using Input = Elvizo.ESD.Dataflows.BuiltIns.Input;
using Output = Elvizo.ESD.Dataflows.BuiltIns.Output;

namespace Elvizo.ESD.Dataflows.Conversion.Converters
{
    public class SubgraphConverter : IDataflowConverter
    {
        /// <summary>
        /// Both start null in the constructor and are passed into every child Dataflow built on
        /// load.
        /// </summary>
        public ChannelFactory ChannelFactory { get; set; }
        public IEventMediator EventMediator { get; set; }
        /// <summary>
        /// Applied in array order to every child dataflow, in both directions.
        /// </summary>
        public IDataflowConverter[] DataflowConverters { get; set; }

        private static readonly ILog log = LogManager.GetLogger(typeof (SubgraphConverter));

        public SubgraphConverter()
        {
            ChannelFactory = null;
            EventMediator = null;
        }

        /// <summary>
        /// Set by CreateInputOutput for the stage currently being wired and read by ConnectToInput
        /// and ConnectToOutput, so it always refers to the latest child definition.
        /// </summary>
        private DataflowDefinitionHelper childDefinitionhelper;

        public void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            //Go thru Dataflow.Structure.Nodes and if its a Stage, check if its childDataflow is not null.
            foreach (IDataflowNode node in dataflow.Structure.Nodes)
            {
                Stage stage = node as Stage;
                if (stage == null)
                    continue;

                Dataflow childDataflow = stage.ChildDataflow;
                if (childDataflow == null)
                    continue;

                // The stage is looked up by node id in the parent definition, so stage definitions
                // must already be there; a stage without one is skipped.
                StageDefinition stageDefinition = GetStageDefinition(dataflowDefinition, node.ID);

                if (stageDefinition == null)
                    continue;

                DataflowDefinition childDataflowDefinition = CreateChildDataflowDefinition(childDataflow);

                foreach (IDataflowConverter converter in DataflowConverters)
                {
                    // One converter failing is logged and the error is passed on, so a partly
                    // filled child definition is never returned as if complete.
                    try
                    {
                        converter.ConvertToDataflowDefinition(childDataflow, childDataflowDefinition);
                    }
                    catch(Exception ex)
                    {
                        log.Error(string.Format("Converter {0} had an error: {1}",converter.GetType().FullName, ex));
                        throw;
                    }
                }

                // Embedded flows keep their own interfaces. The child definition is attached only
                // after every converter and the wiring have run, so an exception leaves the parent
                // stage without it.
                if(!stage.IsEmbeddedFlow)
                    CreateInputOutput(stage, childDataflowDefinition, stageDefinition);
                stageDefinition.childDataflowDefinition = childDataflowDefinition;
            }
        }

        private DataflowDefinition CreateChildDataflowDefinition(Dataflow childDataflow)
        {
            // The child definition is typed CHILD. Dates, authors and options are copied only when
            // Metadata is a DataflowMetadata; otherwise only the ID is set.
            DataflowDefinition definition = new DataflowDefinition {ID = childDataflow.Metadata.ID, type = Elvizo.ESD.SAL.DataTypes.DataflowType.CHILD};
            DataflowMetadata metadata = childDataflow.Metadata as DataflowMetadata;
            if (metadata != null)
            {
                definition.CreatedDate = metadata.CreatedOn;
                definition.CreatedBy = metadata.CreatedBy;
                definition.LastModifiedDate = metadata.ModifiedOn;
                definition.LastModifiedBy = metadata.ModifiedBy;
                definition.options = metadata.DataflowOptions; 
            }
            return definition;
        }

        public void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            // Stage nodes are found by id in the dataflow, so stage conversion must already have
            // added them; definitions without a child or without a matching Stage are skipped.
            foreach (StageDefinition stageDef in dataflowDefinition.stages)
            {
                DataflowDefinition childDataflowDef = stageDef.childDataflowDefinition;
                if (childDataflowDef == null)
                    continue;

                Stage stageNode = GetStage(dataflow, stageDef.id) as Stage;
                if (stageNode == null)
                    continue;

                Dataflow childDataflow = CreateChildDataflow(childDataflowDef);
                // The child dataflow and its view data are set on the stage before the converters
                // fill the child's nodes and channels.
                stageNode.ChildDataflow = childDataflow;
                stageNode.ChildViewData = GetViewDataString(childDataflowDef);
                
                foreach (IDataflowConverter converter in DataflowConverters)
                {
                    try
                    {
                        converter.ConvertToDataflow(childDataflow, childDataflowDef);
                    }
                    catch(Exception ex)
                    {
                        log.Error(string.Format("Converter {0} had an error: {1}", converter.GetType().FullName, ex));
                        throw;
                    }
                }

                // Only non-embedded stages have their interface built-ins removed after
                // conversion.
                if(!stageNode.IsEmbeddedFlow)
                    RemoveInputOutput(stageNode, childDataflow);
            }
        }

        private static StageDefinition GetStageDefinition(DataflowDefinition dataflowDefinition, string stageID)
        {
            // Returns the first stage definition with this id, or null when none matches.
            return dataflowDefinition.stages.Cast<StageDefinition>().FirstOrDefault(definition => definition.id == stageID);
        }

        /// <summary>
        /// The first existing input and output are reused; if a collection is missing or empty, one
        /// interface with new Guid ids and fixed port names and labels replaces it. Example: a
        /// child definition with two inputs has only inputs[0] wired, and the second is left as it
        /// was.
        /// </summary>
        private void CreateInputOutput(Stage dataflowNode, DataflowDefinition toChildDefinition, StageDefinition stageDefinition)
        {
            DataflowInput input;
            DataflowOutput output;

            if (toChildDefinition.inputs != null && toChildDefinition.inputs.Count > 0)
            {
                input = toChildDefinition.inputs[0];
            }
            else
            {
                var definition = new PortDefinition { portName = "InputOutput", id = Guid.NewGuid().ToString() };
                input = new DataflowInput { id = Guid.NewGuid().ToString(), outputPort = definition, label = "ChildInput" };
                toChildDefinition.inputs = new DataflowInputCollection { input };
            }


            if (toChildDefinition.outputs != null && toChildDefinition.outputs.Count > 0)
            {
                output = toChildDefinition.outputs[0];
            }
            else
            {  
                var definition = new PortDefinition { portName = "OutputInput", id = Guid.NewGuid().ToString() };
                output = new DataflowOutput { id = Guid.NewGuid().ToString(), inputPort = definition, label = "ChildOutput" };
                toChildDefinition.outputs = new DataflowOutputCollection { output };
            }

            // The helper is built after both collections are settled, so its lookups work on the
            // child definition that holds any newly created interfaces.
            childDefinitionhelper = new DataflowDefinitionHelper(toChildDefinition);
            ConnectInputOutput(dataflowNode, input, output, stageDefinition);
        }

        /// <summary>
        /// (existing) <para/>
        /// Child Input Output <para/>
        /// -> Channel1 -> +---+ -> <para/>
        /// -> Channel2 -> |   | -> <para/>
        /// -> Channel3 -> +---+ -> <para/>
        /// </summary>
        /// <param name="stageDefinition">the dataflowNode's corresponding stage definition</param>
        private void ConnectInputOutput(Stage dataflowNode, DataflowInput input, DataflowOutput output, StageDefinition stageDefinition)
        {
            // Inside the child, a channel starting at a port of the parent stage itself is fed by
            // the child input, and one ending at such a port feeds the child output; a single
            // channel can match both.
            foreach (Channel channel in dataflowNode.ChildDataflow.Structure.Channels)
            {
                var fromPort = channel.FromPort;
                if (fromPort.DataflowNode.ID == dataflowNode.ID)
                {
                    ConnectToInput(channel, input, fromPort.ID, stageDefinition);
                }

                var toPort = channel.ToPort;
                if (toPort.DataflowNode.ID == dataflowNode.ID)
                {
                    ConnectToOutput(channel, output, toPort.ID, stageDefinition);
                }
            }
        }

        /// <summary>
        /// Nothing happens when the live channel has no definition. Each matching channel
        /// overwrites the input's channel id, so the last one wins. The stage port's definition is
        /// then removed from the stage's inputPorts, if that collection contains it, so it is saved
        /// only on the interface side.
        /// </summary>
        private void ConnectToInput(IDataflowChannel dataflowChannel, DataflowInput input, string fromPortID, StageDefinition stageDef)
        {
            ChannelDefinition cDef = childDefinitionhelper.FindChannelByID(dataflowChannel.ID);
            if (cDef == null)
                return;
            input.outputPort.channel = cDef.id;

            PortDefinition pDef = childDefinitionhelper.FindPortDefinitionByID(fromPortID);
            if (pDef != null)
            {
                if (stageDef.inputPorts.Contains(pDef))
                {
                    stageDef.inputPorts.Remove(pDef);
                }
            }
        }

        /// <summary>
        /// Mirror of ConnectToInput for channels ending at the stage: the output's port takes the
        /// channel id, and the matching port definition leaves the stage's outputPorts.
        /// </summary>
        private void ConnectToOutput(IDataflowChannel dataflowChannel, DataflowOutput output, string toPortID, StageDefinition stageDef)
        {
            ChannelDefinition cDef = childDefinitionhelper.FindChannelByID(dataflowChannel.ID);
            if (cDef == null)
                return;
            output.inputPort.channel = cDef.id;

            PortDefinition pDef = childDefinitionhelper.FindPortDefinitionByID(toPortID);
            if (pDef != null)
            {
                if (stageDef.outputPorts.Contains(pDef))
                {
                    stageDef.outputPorts.Remove(pDef);
                }
            }
        }

        private static IDataflowNode GetStage(Dataflow dataflow, string stageId)
        {
            // Returns the first node with this id, or null.
            return (from dataflowNode in dataflow.Structure.Nodes where dataflowNode.ID == stageId select dataflowNode).FirstOrDefault();
        }

        private Dataflow CreateChildDataflow(DataflowDefinition childDataflowDefinition)
        {
            string id = childDataflowDefinition.ID;
            // The structure and report share the converter's EventMediator. The new child dataflow
            // has no nodes or channels until the converters run on it.
            DataflowStructure structure = new DataflowStructure {EventMediator = EventMediator};
            DataflowMetadata metadata = new DataflowMetadata
                                            {
                                                ID = id,
                                                CreatedOn = childDataflowDefinition.CreatedDate,
                                                CreatedBy = childDataflowDefinition.CreatedBy,
                                                ModifiedOn = childDataflowDefinition.LastModifiedDate,
                                                ModifiedBy = childDataflowDefinition.LastModifiedBy,
                                                DataflowOptions = childDataflowDefinition.options,
                                                DataflowType = DataflowType.Child
                                            };
            DataflowReport report = new DataflowReport { EventMediator = EventMediator };
            return new Dataflow(structure, metadata, report, ChannelFactory);
        }

        private static void RemoveInputOutput(Stage dataflowNode, Dataflow toChildDataflow)
        {
            ArrayList interfaces = toChildDataflow.Structure.GetInputsOutputs();
            Input input = null;
            Output output = null;
            // If there are several Input or Output interfaces, the last of each wins. Nothing is
            // changed unless both are found.
            foreach (DataflowInterface dataflowInterface in interfaces)
            {
                if (dataflowInterface is Input)
                {
                    input = dataflowInterface as Input;
                }
                else if (dataflowInterface is Output)
                {
                    output = dataflowInterface as Output;
                }
            }

            if (input != null && output != null)
            {
                // Channels are rerouted before the Input and Output nodes are removed from the
                // structure.
                RemoveInputOutputConnection(dataflowNode, toChildDataflow, input, output);
                toChildDataflow.Structure.Remove(input);
                toChildDataflow.Structure.Remove(output);
            }
        }

        private static void RemoveInputOutputConnection(Stage dataflowNode, Dataflow childDataflow, Input input, Output output)
        {
            // A channel leaving the Input now starts at the stage's first input port, and one
            // entering the Output now ends at its first output port. Both are flagged internal and
            // the interface port's channel is cleared, so the stage needs at least one input and
            // one output port whenever such channels exist.
            foreach (Channel channel in childDataflow.Structure.Channels)
            {
                if (channel.FromPort.DataflowNode.ID == input.ID)
                {
                    channel.IsInternalChannel = true;
                    channel.FromPort = dataflowNode.InputPorts[0];
                    input.OutputPorts[0].Channel = null;
                }
                if (channel.ToPort.DataflowNode.ID == output.ID)
                {
                    channel.IsInternalChannel = true;
                    channel.ToPort = dataflowNode.OutputPorts[0];
                    output.InputPorts[0].Channel = null;
                }
            }
        }

        private string GetViewDataString(DataflowDefinition dataflowDef)
        {
            log.Debug("Finding view data...");
            // The result is empty when the definition has no properties or lacks the view-data
            // key, and only the missing-key case is logged.
            string viewData = string.Empty;
            if (dataflowDef.properties != null)
            {
                DefinitionProperty property = dataflowDef.properties.Find(StageConverter.VIEW_DATA);
                if (property != null)
                {
                    viewData = property.Value;
                }
                else
                {
                    log.Error("Could not find view data in this dataflow!");
                }
            }
            
            return viewData;
        }
    }
}
