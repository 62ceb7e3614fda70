// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.BigDecimalValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A big-decimal (in the server's text form) value of a record field.
    /// </summary>
    [Serializable]
    public class BigDecimalValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public string value { get; set; }
    }
}
