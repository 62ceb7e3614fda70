using System;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Notifications
{
    /// <summary>
    /// A condition that narrows an event, as the editor lists it. Its key is the filter expression the
    /// server evaluates (e.g. <c>status == "failed"</c>), so a stored <see cref="Filter"/> finds its
    /// entry again by that expression.
    /// </summary>
    public class NotificationEventFilter
    {
        public NotificationEventFilter(string name, string label)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            Label = label;
        }

        public string Name { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// The expression stored in a notification's <see cref="Filter"/>.
        /// </summary>
        public string GetExpression()
        {
            return Name;
        }
    }
}
