using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The stored form of a dataflow: its stages, channels, interface, reports, options and properties.
    /// </summary>
    [Serializable]
    public class DataflowDefinition : IFlowDefinition
    {
        /// <summary>
        /// The dataflow's ID on the server.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// What the dataflow is run as.
        /// </summary>
        [XmlAttribute]
        public DataflowType type { get; set; }

        /// <summary>
        /// The user's version text.
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// The vendor text.
        /// </summary>
        public string vendor { get; set; }

        /// <summary>
        /// Who created the dataflow.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// When the dataflow was created.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Who changed the dataflow last.
        /// </summary>
        public string LastModifiedBy { get; set; }

        /// <summary>
        /// When the dataflow was changed last.
        /// </summary>
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Whether the current user holds the dataflow checked out. Set by the server, not stored.
        /// </summary>
        [XmlIgnore]
        public bool CheckedOut { get; set; }

        /// <summary>
        /// The stages.
        /// </summary>
        public StageDefinitionCollection stages { get; set; }

        /// <summary>
        /// The channels joining the stages' ports.
        /// </summary>
        public ChannelDefinitionCollection channels { get; set; }

        /// <summary>
        /// The Input built-ins.
        /// </summary>
        public DataflowInputCollection inputs { get; set; }

        /// <summary>
        /// The Output built-ins.
        /// </summary>
        public DataflowOutputCollection outputs { get; set; }

        /// <summary>
        /// The reports.
        /// </summary>
        public ReportDefinition[] reports { get; set; }

        /// <summary>
        /// The dataflow's own report configuration; null to use the system one.
        /// </summary>
        public ReportConfiguration reportConfiguration { get; set; }

        /// <summary>
        /// The dataflow options.
        /// </summary>
        public DataflowOptionCollection options { get; set; }

        /// <summary>
        /// The notifications sent when the job runs.
        /// </summary>
        public NotificationDefinition[] notifications { get; set; }

        /// <summary>
        /// How a service dataflow is exposed.
        /// </summary>
        public DataflowDefinitionServiceExposures serviceExposures { get; set; }

        /// <summary>
        /// Named values, such as the canvas layout ("ViewData").
        /// </summary>
        public DefinitionPropertyCollection properties { get; set; }
    }
}
