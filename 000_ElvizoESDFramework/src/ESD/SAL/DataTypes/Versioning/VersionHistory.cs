using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes.Versioning
{
    /// <summary>
    /// One version of a flow in its version history.
    /// </summary>
    [Serializable]
    public class VersionHistory
    {
        /// <summary>
        /// The version's ID.
        /// </summary>
        [XmlAttribute]
        public string VersionId { get; set; }

        /// <summary>
        /// The ID of the flow the version belongs to.
        /// </summary>
        [XmlAttribute]
        public string FlowId { get; set; }

        /// <summary>
        /// The comment the version was added with.
        /// </summary>
        [XmlAttribute]
        public string Comment { get; set; }
    }
}
