using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A key and its value.
    /// </summary>
    [Serializable]
    public class MapEntry
    {
        /// <summary>
        /// The key.
        /// </summary>
        [XmlAttribute]
        public string key { get; set; }

        /// <summary>
        /// The value.
        /// </summary>
        public object value { get; set; }
    }
}
