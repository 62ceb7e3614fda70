// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.DoubleValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A double value of a record field.
    /// </summary>
    [Serializable]
    public class DoubleValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public double value { get; set; }
    }
}
