// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.TypeManagerService.typeDescriptor.
using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.WebServiceProxies.TypeManagerService
{
    /// <summary>
    /// A field type the server supports, with the types it holds (for list and schema types).
    /// </summary>
    [Serializable]
    public class typeDescriptor
    {
        /// <summary>
        /// The type's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The types a list or schema type holds; null for a simple type.
        /// </summary>
        [XmlElement("child")]
        public typeDescriptor[] childDescriptors { get; set; }
    }
}
