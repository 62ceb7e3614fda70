using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// What a dataflow option applies to.
    /// </summary>
    [Serializable]
    public class DataflowOptionTargets
    {
        /// <summary>
        /// The targets.
        /// </summary>
        [XmlElement("stage", typeof(StageTarget)), XmlElement("group", typeof(GroupTarget))]
        public OptionTarget[] Items { get; set; }
    }
}
