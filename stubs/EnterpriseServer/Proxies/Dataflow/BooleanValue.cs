// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.BooleanValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A boolean value of a record field.
    /// </summary>
    [Serializable]
    public class BooleanValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public bool value { get; set; }
    }
}
