/*
 * Input node: a DataflowInterface with a single output port, whose Name reads and writes the
 * metadata label, so renaming can raise a label-change event. The parameterless constructor uses a
 * fixed port label and name. The other constructor replaces the metadata's id and builds the port
 * from a given id and specification.
 */
using log4net;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.BuiltIns {

    public class Input : DataflowInterface {
        private static readonly ILog log = LogManager.GetLogger(typeof(Input));

        private const string INPUT = "input";
        private const string OUTPUT_PORT_LABEL = "output port";
        private const string OUTPUT_PORT_NAME = "output_port";

        override public string Name {
            get { return builtInMetadata.Label; }
            set { builtInMetadata.Label = value; }
        }

        public Input(BuiltInMetadata metadata) : base(metadata) {
            log.Debug("Constructed");

            Port port = new Port( new PortSpecification() { label = OUTPUT_PORT_LABEL, name = OUTPUT_PORT_NAME });
            AddOutputPort(port);
        }

        /// <summary>
        /// The given id overwrites the GUID the metadata factory assigned. Because ID reads from
        /// the metadata, the node then reports this id.
        /// </summary>
        public Input(BuiltInMetadata metadata, string id, string  portID, PortSpecification portSpec) : base(metadata) {
            log.Debug("Constructed");
            builtInMetadata.ID = id;

            Port port = new Port( portID, portSpec);
            AddOutputPort(port);
        }
    }
}
