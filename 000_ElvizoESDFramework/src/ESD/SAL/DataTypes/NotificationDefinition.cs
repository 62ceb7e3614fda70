using System;
using System.Xml.Serialization;
using Elvizo.ESD.Common.Applications.Editing.Flows.Notifications;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A notification sent when a flow's job or process reaches certain events.
    /// </summary>
    [Serializable]
    public class NotificationDefinition
    {
        /// <summary>
        /// The notification's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The addresses the notification goes to.
        /// </summary>
        public string[] destinations { get; set; }

        /// <summary>
        /// The events that send the notification; none for a new notification.
        /// </summary>
        public EventType[] eventTypes { get; set; } = new EventType[0];

        /// <summary>
        /// The subject, with placeholders.
        /// </summary>
        public string subjectTemplate { get; set; }

        /// <summary>
        /// The message, with placeholders.
        /// </summary>
        public string messageTemplate { get; set; }

        /// <summary>
        /// A copy with its own arrays.
        /// </summary>
        public NotificationDefinition Copy()
        {
            NotificationDefinition copy = (NotificationDefinition)MemberwiseClone();
            copy.destinations = destinations == null ? null : (string[])destinations.Clone();
            copy.eventTypes = eventTypes == null ? null : (EventType[])eventTypes.Clone();
            return copy;
        }
    }
}
