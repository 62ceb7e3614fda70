// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.FloatValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A float value of a record field.
    /// </summary>
    [Serializable]
    public class FloatValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public float value { get; set; }
    }
}
