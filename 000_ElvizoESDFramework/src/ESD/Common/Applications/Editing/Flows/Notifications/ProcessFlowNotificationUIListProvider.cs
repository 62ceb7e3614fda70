/*
 * Builds the fixed lists a process flow's notification editor offers: a start event with no
 * filters, a completion event narrowed by three status expressions, and seven quotable fields. The
 * constructor fills both collections once, and the properties hand out those same instances, so a
 * change a caller makes is seen by every later reader of this provider.
 */
using System.Collections.Generic;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Notifications
{
    /// <summary>
    /// The notification events and fields of a process flow: it may notify when an execution starts
    /// and when it ends, filtered by how it ended.
    /// </summary>
    public class ProcessFlowNotificationUIListProvider : INotificationUIListProvider
    {
        private const string EventKeyStarted = "ProcessFlowStarted";
        private const string EventKeyCompleted = "ProcessFlowCompleted";

        /// <summary>
        /// The filter keys are the expressions themselves, because NotificationEventFilter returns
        /// its name as the expression a stored Filter keeps.
        /// </summary>
        private const string FilterKeySucceeded = "status == \"succeeded\"";
        private const string FilterKeyFailed = "status == \"failed\"";
        private const string FilterKeyCancelled = "status == \"cancelled\"";

        private readonly Dictionary<string, string> notificationFields = new Dictionary<string, string>();
        private readonly List<NotificationEvent> notificationEvents = new List<NotificationEvent>();

        public ProcessFlowNotificationUIListProvider()
        {
            // With an empty filter array, the started event can only be chosen for every
            // occurrence.
            notificationEvents.Add(new NotificationEvent(EventKeyStarted, "Process flow started", new NotificationEventFilter[] { }));
            notificationEvents.Add(new NotificationEvent(EventKeyCompleted, "Process flow completed", new[]
                {
                    new NotificationEventFilter(FilterKeySucceeded, "Successful"),
                    new NotificationEventFilter(FilterKeyCancelled, "Cancelled"),
                    new NotificationEventFilter(FilterKeyFailed, "Failed")
                }));

            // Dictionary.Add throws on a repeated key, so each placeholder here must be unique.
            notificationFields.Add("${processFlowId}", "Process flow ID");
            notificationFields.Add("${executionId}", "Execution ID");
            notificationFields.Add("${username}", "User name");
            notificationFields.Add("${startTime}", "Start time");
            notificationFields.Add("${endTime}", "End time");
            notificationFields.Add("${status}", "Status");
            notificationFields.Add("${comment}", "Comment");
        }

        public Dictionary<string, string> NotificationFields
        {
            get { return notificationFields; }
        }

        public List<NotificationEvent> NotificationEvents
        {
            get { return notificationEvents; }
        }
    }
}
