using System;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Notifications
{
    /// <summary>
    /// An event a notification can be sent on, as the editor lists it: its key, its label and the
    /// filters that narrow it.
    /// </summary>
    public class NotificationEvent
    {
        public NotificationEvent(string name, string label, NotificationEventFilter[] filters)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            Label = label;
            Filters = filters ?? new NotificationEventFilter[0];
        }

        /// <summary>
        /// The key the server knows the event by.
        /// </summary>
        public string Name { get; private set; }

        public string Label { get; private set; }

        public NotificationEventFilter[] Filters { get; private set; }
    }
}
