// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.DataEntry.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// One field of a record: its name and value.
    /// </summary>
    [Serializable]
    public class DataEntry
    {
        /// <summary>
        /// The field's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The field's value (one of the value types, a List or a DataMap).
        /// </summary>
        [XmlElement("boolean", typeof(BooleanValue)), XmlElement("double", typeof(DoubleValue)), XmlElement("float", typeof(FloatValue)), XmlElement("integer", typeof(IntegerValue)), XmlElement("long", typeof(LongValue)), XmlElement("bigdecimal", typeof(BigDecimalValue)), XmlElement("date", typeof(DateValue)), XmlElement("datetime", typeof(DateTimeValue)), XmlElement("time", typeof(TimeValue)), XmlElement("string", typeof(StringValue)), XmlElement("list", typeof(List)), XmlElement("map", typeof(DataMap))]
        public object Item { get; set; }
    }
}
