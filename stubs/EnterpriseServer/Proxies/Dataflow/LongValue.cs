// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.LongValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A long value of a record field.
    /// </summary>
    [Serializable]
    public class LongValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public long value { get; set; }
    }
}
