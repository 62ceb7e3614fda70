using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A dataflow option's target: a group of stages ("all", "transforms").
    /// </summary>
    [Serializable]
    public class GroupTarget : OptionTarget
    {
        /// <summary>
        /// The group's name.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The group of every stage.
        /// </summary>
        public const string All = "all";

        /// <summary>
        /// The group of the transform stages.
        /// </summary>
        public const string Transforms = "transforms";

        /// <summary>
        /// Creates an empty target.
        /// </summary>
        public GroupTarget()
        {
        }

        /// <summary>
        /// Creates a target for the group.
        /// </summary>
        public GroupTarget(string name)
        {
            Name = name;
        }
    }
}
