/*
 * Converts a dataflow between its UI model and its DataflowDefinition model, in both directions.
 * It runs three part converters in a fixed order: structure, then metadata, then report. Each part
 * converter reads from one model and writes into the other, so all three share the single target
 * object created in Convert. Converting a definition also needs EventMediator and the channel
 * factory, and it makes the new dataflow the active one before the part converters fill it in.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Conversion.Converters;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Conversion
{
    /// <summary>
    /// Converts the UI Dataflow model <see cref="Dataflow"/> to the DataFlowDefinition <see cref="DataflowDefinition"/> model.
    /// </summary>
    public class DataflowConverter
    {
        private readonly StructureConverter structureConverter;
        private readonly MetadataConverter metadataConverter;
        private readonly ReportConverter reportConverter;
        /// <summary>
        /// Not set by the constructor and not null-checked; it is read each time a definition is
        /// converted, so set it beforehand or the new structure and report receive null.
        /// </summary>
        private IEventMediator eventMediator;
        private readonly ChannelFactory channelFactory;

        /// <summary>
        /// Gets or sets the <see cref="IEventMediator"/>.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return this.eventMediator; }
            set { this.eventMediator = value; }
        }

        /// <summary>
        /// Every argument is required; a null one throws ArgumentNullException naming it, before
        /// any field is assigned.
        /// </summary>
        public DataflowConverter( StructureConverter strucConv, MetadataConverter metadataConv, ReportConverter reportConv, ChannelFactory channelFactory)
        {
            if (strucConv == null)
            {
                throw new ArgumentNullException("strucConv");
            }

            if (metadataConv == null)
            {
                throw new ArgumentNullException("metadataConv");
            }

            if (reportConv == null)
            {
                throw new ArgumentNullException("reportConv");
            }

            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }

            this.structureConverter = strucConv;
            this.metadataConverter = metadataConv;
            this.reportConverter = reportConv;
            this.channelFactory = channelFactory;
        }

        /// <summary>
        /// Converts a <see cref="Dataflow"/> to a <see cref="DataflowDefinition"/>.
        /// </summary>
        /// <param name="dataflow">The <see cref="Dataflow"/> to convert.</param>
        /// <returns>The reulting <see cref="DataflowDefinition"/>.</returns>
        public DataflowDefinition Convert(Dataflow dataflow)
        {
            // Starts from an empty definition that the three converters below each add their part
            // to; an exception from any of them propagates and no definition is returned.
            DataflowDefinition dataflowDefinition = new DataflowDefinition();

            this.structureConverter.ConvertToDataflowDefinition(dataflow, dataflowDefinition);
            this.metadataConverter.ConvertToDataflowDefinition(dataflow, dataflowDefinition);
            this.reportConverter.ConvertToDataflowDefinition(dataflow, dataflowDefinition);

            return dataflowDefinition;
        }

        /// <summary>
        /// Converts a <see cref="DataflowDefinition"/> to a <see cref="Dataflow"/>.
        /// </summary>
        /// <param name="dataflowDefinition">The <see cref="DataflowDefinition"/> to convert.</param>
        /// <returns>The resulting <see cref="Dataflow"/>.</returns>
        public Dataflow Convert (DataflowDefinition dataflowDefinition)
        {
            // Only the structure and the report get the event mediator; the metadata is created
            // without one.
            DataflowStructure structure = new DataflowStructure() {EventMediator = this.eventMediator};
            DataflowMetadata metadata = new DataflowMetadata();
            DataflowReport report = new DataflowReport() {EventMediator = this.eventMediator};
            Dataflow dataflow = new Dataflow(structure, metadata, report, this.channelFactory);

            // Set before the converters run, so ActiveDataflow.Instance already returns this
            // dataflow while it is being filled in; it stays replaced even if a converter throws
            // below.
            ActiveDataflow.Instance = dataflow;

            this.structureConverter.ConvertToDataflow(dataflow, dataflowDefinition);
            this.metadataConverter.ConvertToDataflow(dataflow, dataflowDefinition);
            this.reportConverter.ConvertToDataflow(dataflow, dataflowDefinition);

            return dataflow;
        }
    }
}
