using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A field transformer of a channel or report input: a name ("columnMapping", "converter") and its serialized settings.
    /// </summary>
    [Serializable]
    public class FieldTransformerDefinition
    {
        /// <summary>
        /// The transformer's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The settings, as XML.
        /// </summary>
        public string settings { get; set; }
    }
}
