using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A summary of a stored dataflow, as the server lists them.
    /// </summary>
    [Serializable]
    public class DataflowDescriptor : FlowDescriptor
    {
        /// <summary>
        /// The dataflow's type code (the DataflowType value).
        /// </summary>
        [XmlAttribute]
        public int Type { get; set; }

        /// <summary>
        /// Whether the dataflow is exposed.
        /// </summary>
        public bool Published { get; set; }
    }
}
