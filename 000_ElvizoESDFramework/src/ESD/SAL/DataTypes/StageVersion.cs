using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The version of a stage descriptor.
    /// </summary>
    [Serializable]
    public class StageVersion
    {
        /// <summary>
        /// The version text.
        /// </summary>
        [XmlAttribute]
        public string version { get; set; }
    }
}
