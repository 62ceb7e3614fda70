using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The common part of a stored Input or Output built-in.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DataflowInput))]
    [XmlInclude(typeof(DataflowOutput))]
    public class DataflowInterfaceDefinition
    {
        /// <summary>
        /// The built-in's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The built-in's name.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// The interface fields.
        /// </summary>
        public Schema schema { get; set; }
    }
}
