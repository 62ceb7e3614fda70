/*
 * Output node: the mirror of Input, a DataflowInterface with a single input port, whose Name reads
 * and writes the metadata label. The parameterless constructor uses a fixed port label and name.
 * The other constructor replaces the metadata's id and builds the port from a given id and
 * specification.
 */
using log4net;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.BuiltIns {
    public class Output : DataflowInterface {
        private static readonly ILog log = LogManager.GetLogger(typeof(Output));
        private const string OUTPUT = "output";
        private const string INPUT_PORT_LABEL = "input port";
        private const string INPUT_PORT_NAME = "input_port";

        override public string Name {
            get { return builtInMetadata.Label; }
            set { builtInMetadata.Label = value; }
        }

        public Output(BuiltInMetadata metadata) : base(metadata) {
            log.Debug("Constructed");

            Port port = new Port( new PortSpecification() { label = INPUT_PORT_LABEL, name = INPUT_PORT_NAME });
            AddInputPort(port);
        }

        /// <summary>
        /// The given id overwrites the metadata's GUID, and ID, read from the metadata, reflects
        /// it.
        /// </summary>
        public Output(BuiltInMetadata metadata, string id, string portID, PortSpecification portSpec) : base(metadata) {
            log.Debug("Constructed");
            builtInMetadata.ID = id;

            Port port = new Port( portID, portSpec);
            AddInputPort(port);
        }
    }
}
