using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One transition of a stored process flow, from one activity to another.
    /// </summary>
    [Serializable]
    public class TransitionDefinition
    {
        /// <summary>
        /// The transition's ID.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// The activity the transition starts at.
        /// </summary>
        [XmlAttribute]
        public string FromActivityID { get; set; }

        /// <summary>
        /// The activity the transition leads to.
        /// </summary>
        [XmlAttribute]
        public string ToActivityID { get; set; }

        /// <summary>
        /// The condition's expression; null for none.
        /// </summary>
        public string Condition { get; set; }
    }
}
