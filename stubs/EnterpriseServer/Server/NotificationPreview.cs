// Stands in for the enterprise server's notification writer: fills a notification's ${...} fields with the values of a run, as a job or process would send it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// Writes the notification of a definition with the fields of a run filled in (fields it
    /// does not know stay as written).
    /// </summary>
    public static class NotificationPreview
    {
        /// <summary>
        /// The notification as a run with these field values would send it.
        /// </summary>
        public static Notification Write(NotificationDefinition definition, IDictionary<string, string> fields)
        {
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }
            return new Notification
            {
                destinations = definition.destinations == null ? new string[0] : (string[])definition.destinations.Clone(),
                subject = Fill(definition.subjectTemplate, fields),
                message = Fill(definition.messageTemplate, fields)
            };
        }

        /// <summary>
        /// The fields of a job.
        /// </summary>
        public static IDictionary<string, string> Fields(JobResult job)
        {
            return new Dictionary<string, string>
            {
                { "jobId", job.id },
                { "jobName", job.name },
                { "username", job.user },
                { "startTime", Time(job.started) },
                { "endTime", job.finished > job.started ? Time(job.finished) : string.Empty },
                { "status", job.status },
                { "comment", job.comment ?? string.Empty },
                { "recordsProcessed", (job.recordsSucceeded + job.recordsFailed + job.recordsMalformed).ToString(CultureInfo.InvariantCulture) },
                { "recordsSucceeded", job.recordsSucceeded.ToString(CultureInfo.InvariantCulture) },
                { "recordsFailed", job.recordsFailed.ToString(CultureInfo.InvariantCulture) },
                { "recordsMalformed", job.recordsMalformed.ToString(CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// The fields of a process.
        /// </summary>
        public static IDictionary<string, string> Fields(ProcessFlowStatus process)
        {
            return new Dictionary<string, string>
            {
                { "executionId", process.ProcessId },
                { "processFlowId", process.ProcessFlowId },
                { "username", process.StartedBy },
                { "startTime", process.Started == null ? string.Empty : Time(process.Started.Value) },
                { "endTime", process.Finished == null ? string.Empty : Time(process.Finished.Value) },
                { "status", process.State },
                { "comment", process.Comments == null ? string.Empty : string.Join(Environment.NewLine, process.Comments) }
            };
        }

        private static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static string Fill(string template, IDictionary<string, string> fields)
        {
            if (template == null)
            {
                return string.Empty;
            }
            return Regex.Replace(template, @"\$\{(\w+)\}", match =>
            {
                string value;
                return fields.TryGetValue(match.Groups[1].Value, out value) ? value ?? string.Empty : match.Value;
            });
        }
    }
}
