using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A report produced by a job.
    /// </summary>
    [Serializable]
    public class ReportDescriptor
    {
        /// <summary>
        /// The report's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The report's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// The report's format (file extension).
        /// </summary>
        public string outputFormat { get; set; }
    }
}
