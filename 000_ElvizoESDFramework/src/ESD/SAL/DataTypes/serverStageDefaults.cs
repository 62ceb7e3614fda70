using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A server a kind of stage can run on.
    /// </summary>
    [Serializable]
    public class serverStageDefaults
    {
        /// <summary>
        /// The server's ID.
        /// </summary>
        [XmlAttribute]
        public string serverId { get; set; }

        /// <summary>
        /// The server's name.
        /// </summary>
        [XmlAttribute]
        public string serverName { get; set; }

        /// <summary>
        /// Whether the server is a remote one.
        /// </summary>
        [XmlAttribute]
        public bool remote { get; set; }
    }
}
