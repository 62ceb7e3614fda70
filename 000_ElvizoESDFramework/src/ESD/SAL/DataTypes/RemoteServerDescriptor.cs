using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A remote server known to the server, with its availability.
    /// </summary>
    [Serializable]
    public class RemoteServerDescriptor
    {
        /// <summary>
        /// The server's ID.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// The server's name.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Whether the server answered the last test.
        /// </summary>
        [XmlIgnore]
        public bool IsAvailable { get; set; }
    }
}
