using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A resource a job used.
    /// </summary>
    [Serializable]
    public class ResourceBundleDescriptor
    {
        /// <summary>
        /// The resource's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// Where the resource came from.
        /// </summary>
        [XmlAttribute]
        public string source { get; set; }

        /// <summary>
        /// The resource's type.
        /// </summary>
        [XmlAttribute]
        public string type { get; set; }
    }
}
