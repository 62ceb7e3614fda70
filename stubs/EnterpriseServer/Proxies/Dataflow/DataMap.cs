// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.DataMap.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A record: its fields' names and values.
    /// </summary>
    [Serializable]
    public class DataMap
    {
        /// <summary>
        /// The fields.
        /// </summary>
        [XmlElement("entry")]
        public DataEntry[] data_entries { get; set; }
    }
}
