// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.List.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A list value of a record field.
    /// </summary>
    [Serializable]
    public class List
    {
        /// <summary>
        /// The list's values.
        /// </summary>
        [XmlElement("boolean", typeof(BooleanValue)), XmlElement("double", typeof(DoubleValue)), XmlElement("float", typeof(FloatValue)), XmlElement("integer", typeof(IntegerValue)), XmlElement("long", typeof(LongValue)), XmlElement("bigdecimal", typeof(BigDecimalValue)), XmlElement("date", typeof(DateValue)), XmlElement("datetime", typeof(DateTimeValue)), XmlElement("time", typeof(TimeValue)), XmlElement("string", typeof(StringValue)), XmlElement("list", typeof(List)), XmlElement("map", typeof(DataMap))]
        public object[] Items { get; set; }
    }
}
