// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.InspectionInputData.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// The test records an inspection feeds into one source of a flow.
    /// </summary>
    [Serializable]
    public class InspectionInputData
    {
        /// <summary>
        /// The source the records go into.
        /// </summary>
        [XmlAttribute]
        public string stageId { get; set; }

        /// <summary>
        /// The records.
        /// </summary>
        [XmlElement("record")]
        public DataMap[] list { get; set; }
    }
}
