// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.StringValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A string value of a record field.
    /// </summary>
    [Serializable]
    public class StringValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public string value { get; set; }
    }
}
