// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.IntegerValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A integer value of a record field.
    /// </summary>
    [Serializable]
    public class IntegerValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public int value { get; set; }
    }
}
