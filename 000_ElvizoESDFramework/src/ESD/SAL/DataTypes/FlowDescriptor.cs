using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A summary of a stored flow, e.g. one that uses (or is locked by) another flow.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DataflowDescriptor))]
    [XmlInclude(typeof(ProcessFlowDescriptor))]
    public class FlowDescriptor
    {
        /// <summary>
        /// The flow's ID.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }
    }
}
