using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// What the server says about a kind of stage: its interface, options and palette entry.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(EmptyStageDescriptor))]
    public class StageDescriptor
    {
        /// <summary>
        /// The descriptor's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The stage type's name.
        /// </summary>
        [XmlAttribute]
        public string typeName { get; set; }

        /// <summary>
        /// The descriptor's version.
        /// </summary>
        public StageVersion version { get; set; }

        /// <summary>
        /// Whether the stage appears in the toolbox.
        /// </summary>
        public bool paletteItem { get; set; }

        /// <summary>
        /// The ID of the subflow a subflow stage runs.
        /// </summary>
        public string dataflow { get; set; }

        /// <summary>
        /// Whether the stage has options to set.
        /// </summary>
        public bool configurable { get; set; }

        /// <summary>
        /// Whether the stage has settings to set.
        /// </summary>
        public bool hasSettings { get; set; }

        /// <summary>
        /// Whether the stage is a service stage.
        /// </summary>
        public bool service { get; set; }

        /// <summary>
        /// Whether the stage can run distributed.
        /// </summary>
        public bool distributable { get; set; }

        /// <summary>
        /// Whether the stage passes records through (has runtime instances).
        /// </summary>
        public bool passthrough { get; set; }

        /// <summary>
        /// Whether reports can read the stage.
        /// </summary>
        public bool reportable { get; set; }

        /// <summary>
        /// Whether input ports can be added.
        /// </summary>
        public bool allowDynamicInputPorts { get; set; }

        /// <summary>
        /// Whether output ports can be added.
        /// </summary>
        public bool allowDynamicOutputPorts { get; set; }

        /// <summary>
        /// The tables reports can read from the stage.
        /// </summary>
        public string[] tablenames { get; set; }

        /// <summary>
        /// The stage's ports and options.
        /// </summary>
        public StageInterface stageInterface { get; set; }

        /// <summary>
        /// The initial option values.
        /// </summary>
        public DefinitionPropertyCollection optionValues { get; set; }

        /// <summary>
        /// The servers the stage can run on.
        /// </summary>
        public ServerStageDefaultsCollection serverStageDefaults { get; set; }
    }
}
