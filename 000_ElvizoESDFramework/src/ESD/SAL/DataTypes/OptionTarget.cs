using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// What a dataflow option applies to: a stage (StageTarget) or a group of stages (GroupTarget).
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(StageTarget))]
    [XmlInclude(typeof(GroupTarget))]
    public class OptionTarget
    {
    }
}
