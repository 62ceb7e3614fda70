using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One field rename of a column-mapping transformer.
    /// </summary>
    [Serializable]
    public class ColumnMapping
    {
        /// <summary>
        /// The field's name before the rename.
        /// </summary>
        [XmlAttribute]
        public string OriginalName { get; set; }

        /// <summary>
        /// The field's name after the rename.
        /// </summary>
        [XmlAttribute]
        public string NewName { get; set; }
    }
}
