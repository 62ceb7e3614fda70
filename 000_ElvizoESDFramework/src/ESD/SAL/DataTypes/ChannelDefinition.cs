using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One channel of a stored dataflow with its field renames and type changes.
    /// </summary>
    [Serializable]
    public class ChannelDefinition
    {
        /// <summary>
        /// The channel's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The channel's field transformers.
        /// </summary>
        public FieldTransformerDefinition[] fieldTransformers { get; set; }
    }
}
