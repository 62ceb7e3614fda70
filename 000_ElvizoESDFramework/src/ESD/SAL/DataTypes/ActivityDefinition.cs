using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One activity of a stored process flow.
    /// </summary>
    [Serializable]
    public class ActivityDefinition
    {
        /// <summary>
        /// The activity's ID.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// The name of the kind of activity ("success", ...).
        /// </summary>
        [XmlAttribute]
        public string ActivityName { get; set; }

        /// <summary>
        /// The activity's label on the canvas.
        /// </summary>
        [XmlAttribute]
        public string Label { get; set; }

        /// <summary>
        /// How the activity waits for its incoming transitions.
        /// </summary>
        [XmlAttribute]
        public string JoinType { get; set; }

        /// <summary>
        /// How the activity follows its outgoing transitions.
        /// </summary>
        [XmlAttribute]
        public string SplitType { get; set; }

        /// <summary>
        /// The activity's settings.
        /// </summary>
        public DefinitionProperty[] Properties { get; set; }
    }
}
