using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A port of a kind of stage.
    /// </summary>
    [Serializable]
    public class PortSpecification
    {
        /// <summary>
        /// The port's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The port's label; null to show the name.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// Whether the port may stay unconnected.
        /// </summary>
        [XmlAttribute]
        public bool Optional { get; set; }

        /// <summary>
        /// Whether the port was added to the stage.
        /// </summary>
        [XmlAttribute]
        public bool Dynamic { get; set; }

        /// <summary>
        /// The port's fields.
        /// </summary>
        public Schema schema { get; set; }
    }
}
