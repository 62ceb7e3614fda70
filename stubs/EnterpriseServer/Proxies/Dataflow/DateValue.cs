// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.DateValue.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A date value of a record field; without a value it stands for null.
    /// </summary>
    [Serializable]
    public class DateValue
    {
        /// <summary>
        /// The value.
        /// </summary>
        [XmlAttribute]
        public DateTime value { get; set; }

        /// <summary>
        /// Whether the value is set.
        /// </summary>
        [XmlIgnore]
        public bool valueSpecified { get; set; }
    }
}
