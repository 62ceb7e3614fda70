// Stands in for the enterprise server's process flow service: the process flow store (add, update, check-out, export, import, versions, validation) and processes run from running to succeeded, stopped and removed, with their status history.
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.DataTypes.Versioning;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The process flow store and runner of the in-process server. A process runs for the
    /// server's run duration and then succeeds with all its activities.
    /// </summary>
    public class InProcessProcessflowService : IProcessflowService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InProcessProcessflowService));

        private const string Error = "ERROR";

        private readonly ServerState state;

        private readonly HistoryQuery history = new HistoryQuery(new Dictionary<string, string> { { "id", "ProcessId" } }, null);

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessProcessflowService(ServerState state)
        {
            this.state = state;
        }

        public void AddDefinition(ProcessFlowDefinition processFlow)
        {
            CheckDefinition(processFlow);
            lock (state.SyncRoot)
            {
                if (state.ProcessFlows.ContainsKey(processFlow.ID))
                {
                    throw new DataflowServiceException(string.Format("A process flow with the ID '{0}' already exists.", processFlow.ID));
                }
                Store(new FlowRecord<ProcessFlowDefinition>(null), processFlow);
            }
        }

        public void UpdateDefinition(ProcessFlowDefinition processFlow)
        {
            CheckDefinition(processFlow);
            lock (state.SyncRoot)
            {
                FlowRecord<ProcessFlowDefinition> record = Find(processFlow.ID);
                CheckNotHeldByOthers(record);
                Store(record, processFlow);
            }
        }

        public ProcessFlowDefinition GetDefinition(string processFlowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<ProcessFlowDefinition> record;
                return processFlowId != null && state.ProcessFlows.TryGetValue(processFlowId, out record) ? Copy(record) : null;
            }
        }

        public ProcessFlowDefinition CheckOut(string processFlowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<ProcessFlowDefinition> record = Find(processFlowId);
                CheckNotHeldByOthers(record);
                record.CheckedOutBy = state.UserName;
                return Copy(record);
            }
        }

        public void CheckIn(string processFlowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<ProcessFlowDefinition> record;
                if (processFlowId != null && state.ProcessFlows.TryGetValue(processFlowId, out record) && record.CheckedOutBy == state.UserName)
                {
                    record.CheckedOutBy = null;
                }
            }
        }

        public bool ProcessFlowExists(string processFlowId)
        {
            lock (state.SyncRoot)
            {
                return processFlowId != null && state.ProcessFlows.ContainsKey(processFlowId);
            }
        }

        public void DeleteProcessFlow(string processFlowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<ProcessFlowDefinition> record = Find(processFlowId);
                CheckNotHeldByOthers(record);
                state.ProcessFlows.Remove(processFlowId);
                log.InfoFormat("Deleted process flow {0}", processFlowId);
            }
        }

        public ProcessFlowDescriptor[] GetDescriptors()
        {
            lock (state.SyncRoot)
            {
                return state.ProcessFlows.Keys.OrderBy(id => id, StringComparer.OrdinalIgnoreCase)
                    .Select(id => new ProcessFlowDescriptor { ID = id }).ToArray();
            }
        }

        public ProcessFlowDescriptor GetDescriptor(string processFlowId)
        {
            lock (state.SyncRoot)
            {
                return processFlowId != null && state.ProcessFlows.ContainsKey(processFlowId)
                    ? new ProcessFlowDescriptor { ID = processFlowId } : null;
            }
        }

        /// <summary>
        /// Reports what the definition itself shows: no activities, transitions naming activities
        /// it does not have, activities no transition joins.
        /// </summary>
        public ValidationResults ValidateProcessFlowDefinition(ProcessFlowDefinition processFlow)
        {
            if (processFlow == null)
            {
                throw new ArgumentNullException("processFlow");
            }
            List<ValidationError> errors = new List<ValidationError>();
            ActivityDefinition[] activities = (processFlow.Activities ?? new ActivityDefinition[0]).Where(activity => activity != null).ToArray();
            TransitionDefinition[] transitions = (processFlow.Transitions ?? new TransitionDefinition[0]).Where(transition => transition != null).ToArray();
            HashSet<string> ids = new HashSet<string>(activities.Where(activity => activity.ID != null).Select(activity => activity.ID));

            if (activities.Length == 0)
            {
                errors.Add(NewError("The process flow has no activities.", processFlow.ID ?? string.Empty));
            }
            foreach (TransitionDefinition transition in transitions)
            {
                foreach (string end in new[] { transition.FromActivityID, transition.ToActivityID }.Where(end => !ids.Contains(end ?? string.Empty)))
                {
                    errors.Add(NewError(string.Format("The transition '{0}' names the activity '{1}', which the process flow does not have.", transition.ID, end), transition.ID ?? string.Empty));
                }
            }
            if (activities.Length > 1)
            {
                foreach (ActivityDefinition activity in activities.Where(activity =>
                    !transitions.Any(transition => transition.FromActivityID == activity.ID || transition.ToActivityID == activity.ID)))
                {
                    string label = activity.Label ?? activity.ActivityName ?? activity.ID;
                    errors.Add(NewError(string.Format("The activity '{0}' is not joined to any other activity.", label), label));
                }
            }

            return new ValidationResults
            {
                Success = errors.Count == 0,
                Errors = errors.Select(error => error.Error).ToArray(),
                ValidationErrors = errors.ToArray()
            };
        }

        private static ValidationError NewError(string text, string label)
        {
            return new ValidationError { Level = Error, Error = text, Flow = "/", Label = label };
        }

        public string ExportProcessFlow(ProcessFlowDefinition processFlow)
        {
            CheckDefinition(processFlow);
            return FlowXml.Write(processFlow);
        }

        public string ExportProcessFlowByID(string processFlowId)
        {
            lock (state.SyncRoot)
            {
                return FlowXml.Write(Find(processFlowId).Definition);
            }
        }

        public VersionHistory AddVersion(string flowId, string comment)
        {
            lock (state.SyncRoot)
            {
                return Find(flowId).AddVersion(FlowXml.Write, comment);
            }
        }

        public void Expose(string flowId, bool exposed)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<ProcessFlowDefinition> record = Find(flowId);
                record.Definition.Exposed = exposed;
            }
        }

        public string ExportByVersionID(string versionId)
        {
            lock (state.SyncRoot)
            {
                foreach (FlowRecord<ProcessFlowDefinition> record in state.ProcessFlows.Values)
                {
                    foreach (KeyValuePair<VersionHistory, string> version in record.Versions.Where(version => version.Key.VersionId == versionId))
                    {
                        return version.Value;
                    }
                }
            }
            throw new DataflowServiceException(string.Format("The server has no process flow version '{0}'.", versionId));
        }

        public ProcessFlowDefinition ImportProcessFlow(string processFlowXml, bool overwrite)
        {
            ProcessFlowDefinition processFlow;
            try
            {
                processFlow = FlowXml.ReadProcessFlow(processFlowXml);
            }
            catch (InvalidOperationException e)
            {
                throw new DataflowServiceException("The file does not hold a process flow.", e);
            }
            CheckDefinition(processFlow);
            lock (state.SyncRoot)
            {
                FlowRecord<ProcessFlowDefinition> record;
                if (state.ProcessFlows.TryGetValue(processFlow.ID, out record))
                {
                    if (!overwrite)
                    {
                        throw new DataflowServiceException(string.Format("A process flow with the ID '{0}' already exists.", processFlow.ID));
                    }
                    CheckNotHeldByOthers(record);
                    Store(record, processFlow);
                }
                else
                {
                    record = new FlowRecord<ProcessFlowDefinition>(null);
                    Store(record, processFlow);
                }
                log.InfoFormat("Imported process flow {0}", processFlow.ID);
                return Copy(record);
            }
        }

        public ProcessFlowSubmitInfo SubmitProcessFlow(ProcessFlowDefinition processFlow)
        {
            if (processFlow == null)
            {
                throw new ArgumentNullException("processFlow");
            }
            lock (state.SyncRoot)
            {
                DateTime now = DateTime.Now;
                int number = state.NextRunNumber();
                ProcessFlowDefinition snapshot = FlowXml.Copy(processFlow);
                ProcessFlowStatus status = new ProcessFlowStatus
                {
                    ProcessId = number.ToString(),
                    ProcessNum = number,
                    ProcessFlowId = processFlow.ID,
                    StartedBy = state.UserName,
                    State = ServerState.Running,
                    Started = now,
                    Comments = new string[0],
                    ActivitiesStatus = (snapshot.Activities ?? new ActivityDefinition[0]).Where(activity => activity != null)
                        .Select(activity => new ActivityStatus
                        {
                            ActivityId = activity.ID,
                            Label = activity.Label ?? activity.ActivityName,
                            State = ServerState.Running,
                            Started = now
                        }).ToArray()
                };
                ProcessRun process = new ProcessRun(status, snapshot, now);
                state.Processes.Add(process);

                List<string> lines = new List<string>
                {
                    string.Format("Process {0} of process flow {1} started by {2} at {3:yyyy-MM-dd HH:mm:ss}", status.ProcessId, status.ProcessFlowId, status.StartedBy, now)
                };
                lines.AddRange(status.ActivitiesStatus.Select(activity => string.Format("Activity {0}", activity.Label)));
                FileResource runLog = state.WriteRunLog("Processes", status.ProcessId, lines);
                if (runLog != null)
                {
                    process.PendingFiles.Add(runLog);
                }

                log.InfoFormat("Process {0} of {1} submitted", status.ProcessId, status.ProcessFlowId);
                return new ProcessFlowSubmitInfo { pflowId = status.ProcessId };
            }
        }

        public string GetExecutionState(string processId)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                ProcessRun process = state.Processes.FirstOrDefault(run => run.Status.ProcessId == processId);
                return process == null ? null : process.Status.State;
            }
        }

        /// <summary>
        /// The files of the process the client has not fetched yet; each is handed out once.
        /// </summary>
        public FileResource[] GetFileResources(string processId)
        {
            lock (state.SyncRoot)
            {
                ProcessRun process = FindProcess(processId);
                FileResource[] files = process.PendingFiles.ToArray();
                process.PendingFiles.Clear();
                return files;
            }
        }

        public ProcessFlowDefinition GetSnapshot(string processId)
        {
            lock (state.SyncRoot)
            {
                ProcessRun process = state.Processes.FirstOrDefault(run => run.Status.ProcessId == processId);
                return process == null ? null : FlowXml.Copy(process.Snapshot);
            }
        }

        public ProcessFlowStatus[] ListProcessFlowStatus(WebServiceQuery query)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                return history.Select(state.Processes.Select(process => process.Status), query).Select(FlowXml.CopyOf).ToArray();
            }
        }

        public ProcessFlowStatus[] ListProcessFlowStatusByPage(WebServiceQuery query, long start, long count)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                return history.Page(state.Processes.Select(process => process.Status), query, start, count).Select(FlowXml.CopyOf).ToArray();
            }
        }

        public long GetProcessFlowStatusCount(WebServiceQuery query)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                return history.Select(state.Processes.Select(process => process.Status), query).Count;
            }
        }

        public void StopProcessFlow(string processId)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                ProcessRun process = FindProcess(processId);
                if (process.Status.State != ServerState.Running)
                {
                    throw new InvalidOperationException(string.Format("Process {0} is {1}, not running.", processId, process.Status.State));
                }
                process.Finish(ServerState.Cancelled, DateTime.Now);
            }
        }

        public void RemoveProcessFlowStatus(string processId)
        {
            lock (state.SyncRoot)
            {
                state.Processes.Remove(FindProcess(processId));
            }
        }

        /// <summary>
        /// The notification filled with the latest process, or with a process of the signed-in
        /// user starting now when there is none yet.
        /// </summary>
        public Notification PreviewNotification(NotificationDefinition notification)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                ProcessRun latest = state.Processes.LastOrDefault();
                ProcessFlowStatus process = latest != null ? latest.Status
                    : new ProcessFlowStatus { ProcessId = string.Empty, ProcessFlowId = string.Empty, StartedBy = state.UserName, State = ServerState.Running, Started = DateTime.Now };
                return NotificationPreview.Write(notification, NotificationPreview.Fields(process));
            }
        }

        #region Helpers

        private static void CheckDefinition(ProcessFlowDefinition processFlow)
        {
            if (processFlow == null)
            {
                throw new ArgumentNullException("processFlow");
            }
            if (string.IsNullOrEmpty(processFlow.ID))
            {
                throw new DataflowServiceException("The process flow has no ID.");
            }
        }

        private void CheckNotHeldByOthers(FlowRecord<ProcessFlowDefinition> record)
        {
            if (record.CheckedOutBy != null && record.CheckedOutBy != state.UserName)
            {
                throw new DataflowServiceException(string.Format("The process flow '{0}' is checked out by {1}.", record.Definition.ID, record.CheckedOutBy));
            }
        }

        private FlowRecord<ProcessFlowDefinition> Find(string processFlowId)
        {
            FlowRecord<ProcessFlowDefinition> record;
            if (processFlowId == null || !state.ProcessFlows.TryGetValue(processFlowId, out record))
            {
                throw new DataflowServiceException(string.Format("The server has no process flow '{0}'.", processFlowId));
            }
            return record;
        }

        private ProcessRun FindProcess(string processId)
        {
            ProcessRun process = state.Processes.FirstOrDefault(run => run.Status.ProcessId == processId);
            if (process == null)
            {
                throw new InvalidOperationException(string.Format("The server has no process {0}.", processId));
            }
            return process;
        }

        /// <summary>
        /// Stores a copy of the definition, held by nobody, in the record, stamped with who saved
        /// it and when, and records it as a version.
        /// </summary>
        private void Store(FlowRecord<ProcessFlowDefinition> record, ProcessFlowDefinition processFlow)
        {
            ProcessFlowDefinition stored = FlowXml.Copy(processFlow);
            stored.CheckedOutUser = null;
            record.Store(stored, state.UserName, FlowXml.Write);
            state.ProcessFlows[stored.ID] = record;
        }

        private ProcessFlowDefinition Copy(FlowRecord<ProcessFlowDefinition> record)
        {
            ProcessFlowDefinition copy = FlowXml.Copy(record.Definition);
            copy.CheckedOutUser = record.CheckedOutBy;
            copy.CheckedOut = record.CheckedOutBy == state.UserName;
            return copy;
        }

        #endregion
    }
}
