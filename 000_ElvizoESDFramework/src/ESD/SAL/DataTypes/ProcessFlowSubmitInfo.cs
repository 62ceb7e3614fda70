using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// What the server answers when a process flow is submitted.
    /// </summary>
    [Serializable]
    public class ProcessFlowSubmitInfo
    {
        /// <summary>
        /// The new process's ID.
        /// </summary>
        [XmlAttribute]
        public string pflowId { get; set; }
    }
}
