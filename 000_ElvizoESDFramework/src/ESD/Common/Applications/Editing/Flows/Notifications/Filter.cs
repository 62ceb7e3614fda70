namespace Elvizo.ESD.Common.Applications.Editing.Flows.Notifications
{
    /// <summary>
    /// A filter chosen for an event of a stored notification: the expression the server evaluates.
    /// </summary>
    public class Filter
    {
        public string filterExpression;

        /// <summary>
        /// The key of the <see cref="NotificationEventFilter"/> this filter was made from.
        /// </summary>
        public string GetName()
        {
            return filterExpression;
        }

        public override string ToString()
        {
            return filterExpression;
        }
    }
}
