using System.Collections.Generic;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Notifications
{
    /// <summary>
    /// Supplies the notification editor of one kind of flow: the events a notification can be sent on
    /// (each with its filters) and the fields a subject or message may quote.
    /// </summary>
    public interface INotificationUIListProvider
    {
        /// <summary>
        /// The quotable fields: the placeholder (e.g. "${status}") and its label.
        /// </summary>
        Dictionary<string, string> NotificationFields { get; }

        /// <summary>
        /// The events, in the order the editor lists them.
        /// </summary>
        List<NotificationEvent> NotificationEvents { get; }
    }
}
