using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A channel feeding a stored report.
    /// </summary>
    [Serializable]
    public class ReportInput
    {
        /// <summary>
        /// The channel's ID.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The ID of the stage the channel comes from.
        /// </summary>
        public string stageDefinition { get; set; }

        /// <summary>
        /// The channel's field transformers.
        /// </summary>
        public FieldTransformerDefinition[] field_transformers { get; set; }
    }
}
