using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One port of a stage, Input or Output in a stored dataflow.
    /// </summary>
    [Serializable]
    public class PortDefinition
    {
        /// <summary>
        /// The port's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The port's label.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// The name of the port's specification.
        /// </summary>
        [XmlAttribute]
        public string portName { get; set; }

        /// <summary>
        /// The ID of the channel on the port; null when none is.
        /// </summary>
        [XmlAttribute]
        public string channel { get; set; }
    }
}
