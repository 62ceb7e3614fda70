using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// What the server answers when a job is submitted.
    /// </summary>
    [Serializable]
    public class JobSubmitInfo
    {
        /// <summary>
        /// The new job's ID.
        /// </summary>
        [XmlAttribute]
        public string JobId { get; set; }

        /// <summary>
        /// The local files the job needs.
        /// </summary>
        public FileResource[] FileResources { get; set; }
    }
}
