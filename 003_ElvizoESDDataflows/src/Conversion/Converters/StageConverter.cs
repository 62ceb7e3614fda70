/*
 * Converts stage nodes between the in-memory dataflow graph and its serializable definition, in
 * both directions. Saving walks the graph's nodes and builds one StageDefinition per stage,
 * holding ids, label, port definitions without report ports, runtime options, a view-data and an
 * item-name property, settings and the descriptor name. Loading first reloads stage metadata once
 * if any saved stage name lacks info, then builds each Stage through the two injected factories.
 * It rebuilds the ports by matching saved port definitions to the descriptor's port
 * specifications, adds a report port for reportable stages and merges child interface fields into
 * the ports of embedded flows. It also files each stage under its tablespace in the dataflow's
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Dataflows.Conversion.Converters
{
    public class StageConverter : IDataflowConverter
    {
        /// <summary>
        /// Key of the property that holds the stage's console item name; CreateStageDefinition
        /// writes it for every stage, Stage or not.
        /// </summary>
        public const string STAGE_ITEM_NAME = "stageItemName";
        /// <summary>
        /// Key of the property that holds a Stage's view data; it is public because
        /// SubgraphConverter reads the same key from a child definition's properties.
        /// </summary>
        public const string VIEW_DATA = "ViewData";
        private static readonly ILog Log = LogManager.GetLogger(typeof(StageConverter));

        /// <summary>
        /// Both factories are used only when loading a definition into stages, and the constructor
        /// rejects null for either.
        /// </summary>
        readonly StageFactory StageFactory;
        readonly StageMetadataFactory StageMetadataFactory;

        public StageConverter(StageFactory stageFactory, StageMetadataFactory stageMetadataFactory)
        {
            if (stageFactory == null)
                throw new ArgumentNullException("stageFactory");

            if (stageMetadataFactory == null)
                throw new ArgumentNullException("stageMetadataFactory");

            StageFactory = stageFactory;
            StageMetadataFactory = stageMetadataFactory;
        }

        #region IDataflowConverter Members

        /// <summary>
        /// The stage collection is replaced rather than appended to, so anything it held before is
        /// dropped. Nodes that are not IDataflowStage are skipped, and stages keep the order of
        /// dataflow.Structure.Nodes.
        /// </summary>
        public void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            dataflowDefinition.stages = new StageDefinitionCollection();

            foreach (IDataflowNode dataflowNode in dataflow.Structure.Nodes)
            {
                if (dataflowNode is IDataflowStage)
                {
                    StageDefinition stageDefinition = CreateStageDefinition(dataflowNode as IDataflowStage);
                    dataflowDefinition.stages.Add(stageDefinition);
                }
            }
        }

        /// <summary>
        /// Fields are filled in layers. The label starts as ConsoleItemName and is overwritten by
        /// Name for AbstractDataflowNode stages, and stageName may be swapped for an embedded-flow
        /// name after the other fields are set.
        /// </summary>
        private StageDefinition CreateStageDefinition(IDataflowStage stage)
        {
            Log.Debug("CreateStageDefinition");
            var stageDefinition = new StageDefinition
            {
                id = stage.ID,
                inputPorts = ToPortDefinitions(stage.InputPorts),
                label = stage.ConsoleItemName,
                serverId = stage.ServerId
            };

            AbstractDataflowNode nstage = stage as AbstractDataflowNode;
            if (nstage != null)
            {
                stageDefinition.label = nstage.Name;

                // The options model is tested first, so a model implementing both interfaces takes
                // this branch. Stage options are copied only when the global options are
                // overridden; the `as` cast turns any element that is not a DefinitionProperty
                // into a null entry.
                if (nstage.Model is Stages.Models.IStageOptionsModel)
                {
                    var smodel = nstage.Model as Stages.Models.IStageOptionsModel;
                    stageDefinition.numInstances = smodel.NumberOfRuntimeInstances;
                    stageDefinition.batchSize = smodel.BatchSize;
                    stageDefinition.distributed = smodel.Distributed;
                    stageDefinition.groupFieldName = smodel.GroupFieldName;
                    if (smodel.IsGlobalOptionsOverriden)
                    {
                        IList ilist = stage.Options;
                        if (ilist != null)
                        {
                            stageDefinition.options = new DefinitionPropertyCollection();
                            foreach (object def in ilist)
                            {
                                stageDefinition.options.Add(def as DefinitionProperty);
                            }
                        }
                    }
                }
                else if (nstage.Model is Stages.Models.IStageSettingsModel)
                {
                    var smodel = nstage.Model as Stages.Models.IStageSettingsModel;
                    stageDefinition.numInstances = smodel.NumberOfRuntimeInstances;
                    stageDefinition.batchSize = smodel.BatchSize;
                    stageDefinition.distributed = smodel.Distributed;
                    stageDefinition.groupFieldName = smodel.GroupFieldName;
                }
            }

            // ToPortDefinitions drops report ports, so the report port built on load is never
            // saved and is rebuilt by AddReportPort each time.
            stageDefinition.outputPorts = ToPortDefinitions(stage.OutputPorts);

            stageDefinition.properties = new DefinitionPropertyCollection();

            // A fresh property object is made after ViewData is added so the item-name entry does
            // not overwrite the object already in the collection. A Stage ends with [ViewData,
            // stageItemName]; any other stage gets only stageItemName.
            DefinitionProperty definitionProperty = new DefinitionProperty();
            if (stage is Stage)
            {
                definitionProperty.Name = VIEW_DATA;
                definitionProperty.Value = ((Stage) stage).ViewData;
                stageDefinition.properties.Add(definitionProperty);
                definitionProperty = new DefinitionProperty();
            }

            definitionProperty.Name = STAGE_ITEM_NAME;
            definitionProperty.Value = stage.ConsoleItemName;
            stageDefinition.properties.Add(definitionProperty);

            // Settings are cleared first and set only when the stage has some, so a definition
            // reused from elsewhere cannot keep stale settings.
            stageDefinition.settings = null;

            if (stage.Settings != null)
            {
                Log.DebugFormat("Set stageDefinition settings: {0}", stage.Settings);
                stageDefinition.settings = stage.Settings;
            }

            stageDefinition.stageName = stage.DescriptorName;

            // Accepts is given the definition built so far, and for embedded flows the descriptor
            // name is replaced by the name GetStageName derives from it.
            if (EmbeddedFlow.Accepts(stageDefinition))
            {
                stageDefinition.stageName = EmbeddedFlow.GetStageName(stageDefinition);
            }

            // Only concrete Stage instances carry a tablespace id. CheckVersion runs last so it
            // sees the finished definition.
            if (stage is Stage)
            {
                Stage s = (Stage)stage;
                stageDefinition.tablespaceId = s.TablespaceId;
                s.CheckVersion(stageDefinition);
            }

            return stageDefinition;
        }

        /// <summary>
        /// Port order is kept and every port marked IsReport is skipped; an empty input yields an
        /// empty collection, not null.
        /// </summary>
        private PortDefinitionCollection ToPortDefinitions(IEnumerable<IDataflowPort> ports)
        {
            PortDefinitionCollection portDefinitions = new PortDefinitionCollection();
            foreach (IDataflowPort port in ports)
            {
                if (!port.IsReport)
                {
                    PortDefinition portDefinition = ToPortDefinition(port);
                    portDefinitions.Add(portDefinition);
                }
            }
            return portDefinitions;
        }

        /// <summary>
        /// Only id, label and name are copied; no channel is set here.
        /// </summary>
        private PortDefinition ToPortDefinition(IDataflowPort port)
        {
            return new PortDefinition
                       {
                           id = port.ID,
                           label = port.Label,
                           portName = port.Name
                       };
        }

        /// <summary>
        /// Two passes: the first stops at the first stage whose name has no stage info, so
        /// ReloadStageInfoMap runs at most once per call; the second builds every stage. A null
        /// stage collection adds nothing.
        /// </summary>
        public void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            // Reload the stage metadata dictionary when we have stages to convert that have no stage info.
            // This makes sure the stage definitions are the latest

            if (dataflowDefinition.stages != null)
            {
                bool hasUnrecognizedStage = false;
                foreach (StageDefinition stageDefinition in dataflowDefinition.stages)
                {
                    hasUnrecognizedStage = StageMetadataFactory.HasMissingStageInfo(stageDefinition.stageName);
                    if (hasUnrecognizedStage)
                        break;
                }
                if (hasUnrecognizedStage)
                    StageMetadataFactory.ReloadStageInfoMap();

                foreach (StageDefinition stageDefinition in dataflowDefinition.stages)
                {
                    Stage stage = CreateStage(stageDefinition);
                    // The stage is filed under its tablespace before it is added to the dataflow.
                    InitTablespaceDictionary(dataflow, stage);

                    dataflow.AddNode(stage);
                }
            }
        }

        /// <summary>
        /// Metadata comes first because the factory and the descriptor's port specifications both
        /// depend on it. A stage with a child definition is an embedded flow if EmbeddedFlow
        /// accepts its name, otherwise a subgraph whose descriptor ports become
        /// DataflowSubGraphPort.
        /// </summary>
        private Stage CreateStage(StageDefinition stageDef)
        {
            StageMetadata metadata = StageMetadataFactory.CreateStageMetadata(stageDef);
            Stage createdStage = StageFactory.CreateStageFromDefinition(metadata, stageDef);

            // compose ports from definition
            bool isSubGraph = false, isEmbeddedFlow = false;
            if (stageDef.childDataflowDefinition != null)
            {
                if (EmbeddedFlow.Accepts(stageDef.stageName))
                    isEmbeddedFlow = true;
                else
                    isSubGraph = true;
            }

            StageInterface stageInterface = metadata.StageInfo.Descriptor.stageInterface;
            // Inputs are resolved before outputs, and only the output call can add the report
            // port.
            ResolvePorts(stageDef.inputPorts, stageInterface.inputPorts, createdStage, true, isSubGraph);
            ResolvePorts(stageDef.outputPorts, stageInterface.outputPorts, createdStage, false, isSubGraph);
            
            // Only embedded flows take fields from the child interfaces; isEmbeddedFlow is set
            // only when childDataflowDefinition is non-null, which ResolvePortFields needs.
            if (isEmbeddedFlow)
                ResolvePortFields(stageDef, createdStage);

            return createdStage;
        }

        /// <summary>
        /// Adds the fields of the child dataflow's inputs/outputs to the matching input/output ports.
        /// </summary>
        private void ResolvePortFields(StageDefinition stageDef, Stage stage)
        {
            DataflowDefinition childDataflowDef = stageDef.childDataflowDefinition;

            ResolvePortFields(stage.InputPorts, childDataflowDef.inputs);
            ResolvePortFields(stage.OutputPorts, childDataflowDef.outputs);
        }

        /// <summary>
        /// For each stage/port/childInput resolve
        /// </summary>
        private void ResolvePortFields(IEnumerable<IDataflowPort> ports, DataflowInputCollection interfaceDefinitions)
        {
            // Ports that are not a concrete Port are skipped. Each port takes fields only from the
            // first child input whose label equals its own, and the port's schema field collection
            // is changed in place.
            foreach (IDataflowPort iPort in ports)
            {
                Port port = iPort as Port;
                if (port == null) continue;

                FieldCollection resolvedPortFields = port.PortSchema.fields;
                foreach (DataflowInterfaceDefinition dataflowInterface in interfaceDefinitions)
                {
                    if (iPort.Label.Equals(dataflowInterface.label))
                    {
                        PopulateFields(dataflowInterface, resolvedPortFields);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same matching as the input overload, run against the child's outputs; the overloads
        /// differ only in the collection type.
        /// </summary>
        private void ResolvePortFields(IEnumerable<IDataflowPort> ports, DataflowOutputCollection interfaceDefinitions)
        {
            foreach (IDataflowPort iPort in ports)
            {
                Port port = iPort as Port;
                if (port == null) continue;

                FieldCollection resolvedPortFields = port.PortSchema.fields;
                foreach (DataflowInterfaceDefinition dataflowInterface in interfaceDefinitions)
                {
                    if (iPort.Label.Equals(dataflowInterface.label))
                    {
                        PopulateFields(dataflowInterface, resolvedPortFields);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fields are added only when no field with the same Name is already present, so existing
        /// fields win. Example: a port with [A, B] and an interface with [B, C] ends with [A, B,
        /// C]. Names are compared with case-sensitive string.Equals, and fields added in this loop
        /// count against later duplicates.
        /// </summary>
        private void PopulateFields(DataflowInterfaceDefinition dataflowInterface, FieldCollection fields)
        {
            // An interface without fields is saved with none (BuiltInConverter), so it adds nothing.
            if (dataflowInterface.schema == null || dataflowInterface.schema.fields == null)
            {
                return;
            }
            foreach (IField field in dataflowInterface.schema.fields)
            {
                if (!fields.Cast<IField>().Any(field1 => field1.Name.Equals(field.Name)))
                {
                    fields.Add(field);
                }
            }
        }

        private void ResolvePorts(PortDefinitionCollection definitionPorts, PortSpecificationCollection interfacePorts, Stage stage, bool isInput, bool isSubGraphPort)
        {
            //Keeps track of which ports have used so to determine which ports were created dynamically later.
            Hashtable usedPortDef = new Hashtable();
            AddPortsFromDescriptors(definitionPorts, interfacePorts, stage, isInput, isSubGraphPort, usedPortDef);
            AddDynamicPorts(definitionPorts, stage, isInput, usedPortDef);
            
            if (!isInput && stage.StageMetadata.IsReportable)
                AddReportPort(interfacePorts, stage);
        }

        private void AddPortsFromDescriptors(PortDefinitionCollection definitionPorts, PortSpecificationCollection interfacePorts, Stage stage, bool isInput, bool isSubGraphPort, Hashtable usedPortDef)
        {
            // Ports follow the descriptor's order. A specification with no saved definition gets a
            // new Guid id and keeps the specification's label; a matched one keeps the saved id
            // and label.
            foreach (PortSpecification portSpec in interfacePorts)
            {
                Port createdPort;
                PortDefinition portDef = definitionPorts.Find(portSpec.name);

                if (portDef == null) // Port was added in descriptor
                    createdPort = CreatePort(Guid.NewGuid().ToString(), portSpec, isSubGraphPort);
                else
                {
                    usedPortDef[portDef] = true;
                    createdPort = CreatePort(portDef.id, portSpec, isSubGraphPort);
                    createdPort.Label = portDef.label;
                }
                AddPortToStage(stage, isInput, createdPort);
            }
        }

        private void AddDynamicPorts(PortDefinitionCollection definitionPorts, Stage stage, bool isInput, Hashtable usedPortDef)
        {
            // Each definition that matched no descriptor port becomes a dynamic port with an empty
            // schema, keeping the saved id, label and name. Subflow stages skip these, so such
            // definitions are dropped on load, and dynamic ports are never DataflowSubGraphPort.
            foreach (PortDefinition portDef in definitionPorts)
            {
                //Port was dynamically added to the definition at runtime. 
                if (!usedPortDef.Contains(portDef))
                {
                    if (stage.StageMetadata.IsSubflow)
						continue;
                    PortSpecification portSpec = new PortSpecification()
                                                     {
                                                         label = portDef.label,
                                                         name = portDef.portName,
                                                         Dynamic = true,
                                                         schema = new Schema()
                                                     };
                    Port createdPort = new Port(portDef.id, portSpec);
                    AddPortToStage(stage, isInput, createdPort);
                }
            }
        }

        private void AddReportPort(PortSpecificationCollection interfacePorts, Stage stage)
        {
            // The port is attached to the stage before it is flagged IsReport and labelled. Its
            // schema takes the fields of every output specification in order; a specification
            // without a schema or fields adds nothing, and a report port without a schema gets no
            // fields.
            Port reportPort = new Port();
            AddPortToStage(stage, false, reportPort);
            reportPort.IsReport = true;
            reportPort.Label = "report_port";
            Schema schema = reportPort.PortSchema;
            if (schema == null)
                return;

            foreach (PortSpecification portSpec in interfacePorts)
            {
                Schema portSchema = portSpec.schema;
                if (portSchema == null)
                    continue;

                FieldCollection portFields = portSchema.fields;
                if (portFields == null)
                    continue;

                foreach (IField field in portFields)
                {
                    schema.AddField(field);
                }
            }
        }

        private void AddPortToStage(Stage stage, bool isInput, Port port)
        {
            if (isInput)
                stage.AddInputPort(port);
            else
                stage.AddOutputPort(port);
        }

        /// <summary>
        /// The subgraph port type is chosen only for stages whose child definition is not an
        /// embedded flow; every other port is a plain Port.
        /// </summary>
        private Port CreatePort(string id, PortSpecification portSpec, bool isSubGraphPort)
        {
            return isSubGraphPort ? new DataflowSubGraphPort(id, portSpec) : new Port(id, portSpec);
        }
        #endregion

        /// <summary>
        /// Populates the ReportTableSpaceDictionary.
        /// Key Value pair  [1:   [1,2,3]] (tablespaceID, models)
        /// </summary>
        private void InitTablespaceDictionary(Dataflow dataflow, Stage stageNode)
        {
            // Stages without a tablespace id are left out. The first stage for an id creates the
            // TableSpace holding it; later stages with that id are appended. An existing entry
            // that is not a TableSpace is left alone.
            if (stageNode.TablespaceId != null)
            {
                HybridDictionary tablespacemap = dataflow.ReportTableSpaceDictionary;
                TableSpace tableSpace;
                if (!tablespacemap.Contains(stageNode.TablespaceId))
                {
                    tableSpace = new TableSpace {TablespaceId = stageNode.TablespaceId};
                    tableSpace.AddStage(stageNode);
                    tablespacemap.Add(stageNode.TablespaceId, tableSpace);
                    return;
                }

                tableSpace = tablespacemap[stageNode.TablespaceId] as TableSpace;
                if (tableSpace != null)
                {
                    tableSpace.AddStage(stageNode);
                }
            }
        }
    }
}
