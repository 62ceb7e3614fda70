/*
 * Builds the fixed catalogue a notification editor offers: the job events a rule can fire on, each
 * with its optional status filters, and the placeholder fields a message template can contain,
 * each paired with a display label read from Resources. The constructor fills both collections,
 * and the two properties hand them out as they are. Everything is ready as soon as the object
 * exists, and nothing here rebuilds it later.
 */
using Elvizo.ESD.Common.Applications.Editing.Flows.Notifications;
using Elvizo.ESD.Dataflows.Properties;
using System;
using System.Collections.Generic;

namespace Elvizo.ESD.Dataflows.Options.Notification
{
    public class NotificationUIListProvider : INotificationUIListProvider
    {
        // describe an event that can occurr
        private const String EVENT_KEY_JOB_STARTED = "JobStarted";
        /// <summary>
        /// Event keys, like the start key above, are the identifiers stored with a rule; the
        /// Resources label beside each is only for display.
        /// </summary>
        private const String EVENT_KEY_JOB_COMPLETED = "JobCompleted";

        // describe any filters that apply to events
        private const String EVENT_KEY_SUCCESSFUL = "status == \"succeeded\"";
        private const String EVENT_KEY_FAILED = "status == \"failed\"";
        private const String EVENT_KEY_CANCELED = "status == \"cancelled\"";
        /// <summary>
        /// Overlaps the succeeded filter: a succeeded job with two comments satisfies both
        /// expressions, so the filters are not mutually exclusive.
        /// </summary>
        private const String EVENT_KEY_SUCCESSFUL_WITH_COMMENT = "status == \"succeeded\" && comments.size() > 0";

        // describe notification interpolator fields
        private const String FIELD_KEY_JOB_ID = "${jobId}";
        /// <summary>
        /// Each field key is written in ${name} form, the token a template holds, so the dictionary
        /// key doubles as the text to insert.
        /// </summary>
        private const String FIELD_KEY_JOB_NAME = "${jobName}";
        private const String FIELD_KEY_USER_NAME = "${username}";
        private const String FIELD_KEY_START_TIME = "${startTime}";
        private const String FIELD_KEY_END_TIME = "${endTime}";
        private const String FIELD_KEY_STATUS = "${status}";
        private const String FIELD_KEY_COMMENT = "${comment}";
        private const String FIELD_KEY_RECORDS_PROCESSED = "${recordsProcessed}";
        private const String FIELD_KEY_RECORDS_SUCCEEDED = "${recordsSucceeded}";
        private const String FIELD_KEY_RECORDS_FAILED = "${recordsFailed}";
        private const String FIELD_KEY_RECORDS_MALFORMED = "${recordsMalformed}";

        // declare notification fields
        private Dictionary<String, String> notificationFields = new Dictionary<String, String>();

        // declare notification events
        private List<NotificationEvent> notificationEvents = new List<NotificationEvent>();

        public NotificationUIListProvider()
        {
            // create notification events
            notificationEvents.Add(new NotificationEvent(EVENT_KEY_JOB_STARTED, Resources.EventLabelJobStarted, new NotificationEventFilter[] {}));
            // The start event above passes an empty array and so offers no filters, while
            // completion offers these four status filters.
            notificationEvents.Add(new NotificationEvent(EVENT_KEY_JOB_COMPLETED, Resources.EventLabelJobCompleted, new NotificationEventFilter[] {
                    new NotificationEventFilter(EVENT_KEY_SUCCESSFUL, Resources.EventLabelSuccessful),
                    new NotificationEventFilter(EVENT_KEY_SUCCESSFUL_WITH_COMMENT, Resources.EventLabelSucessfulWithComment),
                    new NotificationEventFilter(EVENT_KEY_CANCELED, Resources.EventLabelCancelled),
                    new NotificationEventFilter(EVENT_KEY_FAILED, Resources.EventLabelFailed)
            }));

            // notification fields
            notificationFields.Add(FIELD_KEY_JOB_ID, Resources.FieldLabelJobId);
            // Dictionary.Add throws on a repeated key, so each placeholder constant must stay
            // distinct or construction fails.
            notificationFields.Add(FIELD_KEY_JOB_NAME, Resources.FieldLabelJobName);
            notificationFields.Add(FIELD_KEY_USER_NAME, Resources.FieldLabelUserName);
            notificationFields.Add(FIELD_KEY_START_TIME, Resources.FieldLabelStartTime);
            notificationFields.Add(FIELD_KEY_END_TIME, Resources.FieldLabelEndTime);
            notificationFields.Add(FIELD_KEY_STATUS, Resources.FieldLabelStatus);
            notificationFields.Add(FIELD_KEY_COMMENT, Resources.FieldLabelComment);
            notificationFields.Add(FIELD_KEY_RECORDS_PROCESSED, Resources.FieldLabelRecordsProcessed);
            notificationFields.Add(FIELD_KEY_RECORDS_SUCCEEDED, Resources.FieldLabelRecordsSucceeded);
            notificationFields.Add(FIELD_KEY_RECORDS_FAILED, Resources.FieldLabelRecordsFailed);
            notificationFields.Add(FIELD_KEY_RECORDS_MALFORMED, Resources.FieldLabelRecordMailformed);
        }

        public Dictionary<String, String> NotificationFields
        {
            // Returns the live dictionary, not a copy; a caller that adds or removes entries
            // changes what every later reader of this instance sees.
            get { return notificationFields; }
        }

        public List<NotificationEvent> NotificationEvents
        {
            // Likewise returns the live list, in the order the constructor added the events.
            get { return notificationEvents; }
        }
    }
}
