using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One stage of a stored dataflow.
    /// </summary>
    [Serializable]
    public class StageDefinition
    {
        /// <summary>
        /// The stage's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The stage's label on the canvas.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// The name of the stage's descriptor.
        /// </summary>
        [XmlAttribute]
        public string stageName { get; set; }

        /// <summary>
        /// The version of the descriptor the stage was made with.
        /// </summary>
        [XmlAttribute]
        public string stageVersion { get; set; }

        /// <summary>
        /// The tablespace the stage's reports read.
        /// </summary>
        public string tablespaceId { get; set; }

        /// <summary>
        /// The server the stage runs on.
        /// </summary>
        public string serverId { get; set; }

        /// <summary>
        /// Whether serverId is set.
        /// </summary>
        [XmlIgnore]
        public bool serverIdSpecified { get { return serverId != null; } }

        /// <summary>
        /// The number of runtime instances.
        /// </summary>
        public int numInstances { get; set; }

        /// <summary>
        /// The batch size.
        /// </summary>
        public int batchSize { get; set; }

        /// <summary>
        /// Whether the stage runs distributed.
        /// </summary>
        public bool distributed { get; set; }

        /// <summary>
        /// The field whose value groups the records.
        /// </summary>
        public string groupFieldName { get; set; }

        /// <summary>
        /// The input ports.
        /// </summary>
        public PortDefinitionCollection inputPorts { get; set; }

        /// <summary>
        /// The output ports.
        /// </summary>
        public PortDefinitionCollection outputPorts { get; set; }

        /// <summary>
        /// The stage's option values.
        /// </summary>
        public DefinitionPropertyCollection options { get; set; }

        /// <summary>
        /// The stage's properties.
        /// </summary>
        public DefinitionPropertyCollection properties { get; set; }

        /// <summary>
        /// The stage's settings; null while the stage is unconfigured.
        /// </summary>
        public string settings { get; set; }

        /// <summary>
        /// The flow inside an embedded-flow or subflow stage.
        /// </summary>
        public DataflowDefinition childDataflowDefinition { get; set; }
    }
}
