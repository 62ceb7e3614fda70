using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The stored form of a process flow: its activities, the transitions joining them, notifications and properties.
    /// </summary>
    [Serializable]
    public class ProcessFlowDefinition : IFlowDefinition
    {
        /// <summary>
        /// The process flow's ID on the server.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// Whether the process flow is exposed.
        /// </summary>
        public bool Exposed { get; set; }

        /// <summary>
        /// Who created the process flow.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// When the process flow was created.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Who changed the process flow last.
        /// </summary>
        public string LastModifiedBy { get; set; }

        /// <summary>
        /// When the process flow was changed last.
        /// </summary>
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Who holds the process flow checked out; empty when nobody does.
        /// </summary>
        public string CheckedOutUser { get; set; }

        /// <summary>
        /// Whether the current user holds the process flow checked out. Set by the server, not stored.
        /// </summary>
        [XmlIgnore]
        public bool CheckedOut { get; set; }

        /// <summary>
        /// The activities.
        /// </summary>
        public ActivityDefinition[] Activities { get; set; }

        /// <summary>
        /// The transitions joining the activities.
        /// </summary>
        public TransitionDefinition[] Transitions { get; set; }

        /// <summary>
        /// The notifications sent when the process runs.
        /// </summary>
        public NotificationDefinition[] Notifications { get; set; }

        /// <summary>
        /// Named values, such as the canvas layout ("ViewData").
        /// </summary>
        public DefinitionProperty[] Properties { get; set; }
    }
}
