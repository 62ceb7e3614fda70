/*
 * Moves dataflow input and output stages between the editable Dataflow model and the
 * DataflowDefinition exchanged with the server, in both directions. When writing the definition,
 * each Input and Output node becomes a definition entry that carries its id, name, schema and a
 * single port description. When reading it, the BuiltInNodeFactory rebuilds the nodes, and this
 * class refills their fields, flags unconfigured stages on their painter and adds them to the
 * dataflow structure. Nodes of any other kind are ignored here.
 */
using System;
using System.Collections;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Conversion.Converters;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Conversion.Converters
{
    public class BuiltInConverter : IDataflowConverter
    {
        #region members

	    /// <summary>
	    /// Builds Input and Output nodes while reading a definition; it is never null after
	    /// construction because the constructor rejects null.
	    /// </summary>
	    private BuiltInNodeFactory factory;

	    #endregion

        #region constructors

        public BuiltInConverter(BuiltInNodeFactory builtInNodeFactory)
        {
            if(builtInNodeFactory == null)
            {
                throw new ArgumentNullException("builtInNodeFactory");
            }

            factory = builtInNodeFactory;
        }

	    #endregion

        #region public methods
            #region IDataflowConverter Members

        /// <summary>
        /// Walks every node in the structure, and only Input and Output nodes produce entries,
        /// appended to the definition's inputs and outputs collections in node order.
        /// </summary>
        public void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            foreach (IDataflowNode node in dataflow.Structure.Nodes)
            {
                // Convert inputs to Dataflow Definition inputs
                if(node is Input)
                {
                    ConvertInputToDataflowInput(node as Input, dataflowDefinition);
                }
                else if (node is Output)
                {
                    ConvertOutputToDataflowOutput(node as Output, dataflowDefinition);
                }
            }
        }

        #region private methods

        private void ConvertInputToDataflowInput(Input input, DataflowDefinition dataflowDefinition)
        {
            // The collection is created on the first Input, so a dataflow with no Input nodes
            // leaves inputs null, which ConvertToDataflow treats as having no inputs.
            if(dataflowDefinition.inputs == null)
            {
                dataflowDefinition.inputs = new DataflowInputCollection();
            }

            DataflowInput dataflowInput = new DataflowInput();

            dataflowInput.id = input.ID;
            dataflowInput.label = input.Name;
            if (dataflowInput.schema == null)
            {
                dataflowInput.schema = new Schema();
            }
            dataflowInput.schema.name = input.SchemaName;
            IList fields = input.Fields;
            // Fields are attached only when there is at least one, so an Input with zero fields
            // leaves schema.fields unset; when read back, the field copy is skipped and the visual
            // cue is not updated.
            if (fields.Count > 0)
            {
                dataflowInput.schema.fields = new FieldCollection(fields);
            }

            
            PortDefinition portDef = new PortDefinition();

            // An Input is described by its first output port only, so the node must have at least
            // one, and it must be a Port for its id, label and name to be read.
            Port inputPort = input.OutputPorts[0] as Port;

            portDef.id = inputPort.ID;
            portDef.label = inputPort.Label;
            portDef.portName = inputPort.Name;

            dataflowInput.outputPort = portDef;

            dataflowDefinition.inputs.Add(dataflowInput);
        }

        private void ConvertOutputToDataflowOutput(Output output, DataflowDefinition dataflowDefinition)
        {
            if (dataflowDefinition.outputs == null)
            {
                dataflowDefinition.outputs = new DataflowOutputCollection();
            }

            DataflowOutput dataflowOutput = new DataflowOutput();

            dataflowOutput.id = output.ID;
            dataflowOutput.label = output.Name;
            IList fields = output.Fields;
            if (dataflowOutput.schema == null)
            {
                dataflowOutput.schema = new Schema();
            }
            dataflowOutput.schema.name = output.SchemaName;
            if (fields.Count > 0)
            {
                dataflowOutput.schema.fields = new FieldCollection(fields);
            }

            PortDefinition portDef = new PortDefinition();

            // Mirrors the input case: an Output is described by its first input port, which must
            // exist and be a Port.
            Port outputPort = output.InputPorts[0] as Port;

            portDef.id = outputPort.ID;
            portDef.label = outputPort.Label;
            portDef.portName = outputPort.Name;

            dataflowOutput.inputPort = portDef;

            dataflowDefinition.outputs.Add(dataflowOutput);
        }

        

        #endregion

        #endregion

        /// <summary>
        /// Converts the dataflow definition so it can be read by the nodes. This does things like mark the
        /// visual cue. Basically it's somewhere where I'd usually put behavior of a <see cref="BaseNode"/>
        /// </summary>
        /// <param name="dataflowDefinition">The definition of the dataflow</param>
        public void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            // Inputs are rebuilt before outputs, and a null collection on either side is skipped.
            if (dataflowDefinition.inputs != null)
            {
                foreach (DataflowInput input in dataflowDefinition.inputs)
                {
                    ConvertDataflowInputToInput(dataflow, input);
                }
            }

            if (dataflowDefinition.outputs != null)
            {
                foreach (DataflowOutput output in dataflowDefinition.outputs)
                {
                    ConvertDataflowOutputToOutput(dataflow, output);
                }
            }
        }

        private void ConvertDataflowInputToInput(Dataflow dataflow, DataflowInput dataflowInput)
        {
            PortSpecification portSpec = new PortSpecification();
            portSpec.label = dataflowInput.outputPort.label;
            portSpec.name = dataflowInput.outputPort.portName;
            portSpec.schema = new Schema(); // This is throw away info, don't use it.
            // The stored node id and port id are passed to the factory so the rebuilt node can
            // carry the same identifiers it had when saved.
            Input input = factory.CreateInput(dataflowInput.id, dataflowInput.outputPort.id, portSpec);
            if (dataflowInput.schema != null && dataflowInput.schema.fields != null)
            {
                foreach (IField field in dataflowInput.schema.fields)
                {
                    input.Fields.Add(field);
                }

                // For example, three fields give hasConfig true and clear StageUnConfig, while an
                // empty fields collection sets it and marks the stage unconfigured; when fields is
                // absent this block is skipped and the painter keeps its state.
                bool hasConfig = input.Fields.Count > 0;
                UpdateVisualCue(input.StagePainter, hasConfig);
            }

            input.Name = dataflowInput.label;
            // The schema name becomes null when the definition carries no schema.
            input.SchemaName = dataflowInput.schema != null ? dataflowInput.schema.name : null;
            input.DataflowInfo = new DataflowInfo(dataflow);

            dataflow.Structure.Add(input);
        }

        private void ConvertDataflowOutputToOutput(Dataflow dataflow, DataflowOutput dataflowOutput)
        {
            PortSpecification portSpec = new PortSpecification();
            portSpec.label = dataflowOutput.inputPort.label;
            portSpec.name = dataflowOutput.inputPort.portName;
            portSpec.schema = new Schema(); // This is throw away info, don't use it.
            Output output = factory.CreateOutput(dataflowOutput.id, dataflowOutput.inputPort.id, portSpec);
            if (dataflowOutput.schema != null && dataflowOutput.schema.fields != null)
            {
                foreach (IField field in dataflowOutput.schema.fields)
                {
                    output.Fields.Add(field);
                }

                bool hasConfig = output.Fields.Count > 0;
                UpdateVisualCue(output.StagePainter, hasConfig);
            }

            output.Name = dataflowOutput.label;
            output.SchemaName = dataflowOutput.schema != null ? dataflowOutput.schema.name : null;
            output.DataflowInfo = new DataflowInfo(dataflow);

            dataflow.Structure.Add(output);
        }

        /// <summary>
        /// Only a StatusPainter carries the unconfigured flag; any other painter, or null, is left
        /// alone.
        /// </summary>
        private void UpdateVisualCue(IPainter painter, bool hasConfig)
        {
            StatusPainter statusPainter = painter as StatusPainter;
            if (statusPainter != null)
            {
                statusPainter.StageUnConfig = !hasConfig;
            }
        }

        #endregion
    }
}
