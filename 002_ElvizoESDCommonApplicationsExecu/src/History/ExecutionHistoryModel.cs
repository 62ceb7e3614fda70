/*
 * Backs the job and process-flow history screens. It reads job results and process-flow statuses
 * from two services taken from ServiceFacade, and it forwards pause, resume, stop and delete
 * commands to those services. Call Initialize (or OnInitialize) before anything else, because both
 * service fields start out null. The query methods catch every exception, log it, show an error
 * box, and then return an empty collection, 0 or null. The job queries and both paging or count
 * queries also set GetResultError, so callers can tell a failure from an empty result.
 */
using System;
using log4net;
using Elvizo.ESD.CM;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESD.Common.Applications.Execution.Properties;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    public class ExecutionHistoryModel: BaseModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (ExecutionHistoryModel));
        /// <summary>
        /// Second permission descriptor, for process-flow status. HasPermission checks it alongside
        /// the base Permission, so either one grants access to the screen.
        /// </summary>
        private readonly Permission ProcessflowPermission;

        /// <summary>
        /// Assigned only in OnInitialize. It stays null until then, so every job call made before
        /// Initialize throws.
        /// </summary>
        public IJobService jobService;
        private IProcessflowService processflowService;
        /// <summary>
        /// True when the most recent job, paging or count query threw. Each successful call of
        /// those kinds resets it to false.
        /// </summary>
        public bool GetResultError;
        public bool IsAutoRefreshEnabled { get; set; } = true;
        public bool IsJobTabSelected { get; set; }
        public ExecutionHistoryModel()
        {
            // Job-status permission: read and delete are granted, while write, create and execute
            // are not. Both the Can* flags and the plain flags are set to the same values.
            Permission = new Permission
            {
                Group = "Platform",
                DisplayName = "Job Status",
                CanRead = true,
                CanWrite = false,
                CanCreate = false,
                CanDelete = true,
                CanExecute = false,
                Read = true,
                Write = false,
                Create = false,
                Delete = true,
                Execute = false
            };
            ProcessflowPermission = new Permission
            {
                Group = "Platform",
                DisplayName = "ProcessFlow Status",
                CanRead = true,
                CanWrite = false,
                CanCreate = false,
                CanDelete = true,
                CanExecute = false,
                Read = true,
                Write = false,
                Create = false,
                Delete = true,
                Execute = false
            };
        }

        /// <summary>
        /// Public entry point to the protected OnInitialize, so the hosting control can bind the
        /// services.
        /// </summary>
        public void Initialize()
        {
            OnInitialize();
        }

        protected override void OnInitialize()
        {
            jobService = ServiceFacade.Instance.JobService;
            processflowService = ServiceFacade.Instance.ProcessflowService;
        }

        /// <summary>
        /// Returns a fresh, uninitialized instance. Services and flags are not carried over, so the
        /// clone needs Initialize before use, and IsAutoRefreshEnabled goes back to true.
        /// </summary>
        public override object Clone()
        {
            return new ExecutionHistoryModel();
        }

        /// <summary>
        /// Wraps a single filter value as the query variable named "value", so the filter
        /// expression can refer to it, then delegates to the query overload.
        /// </summary>
        public JobResultCollection GetJobResults(string filter, object filterValue)
        {
            var query = new WebServiceQuery {filter = filter};
            var mapEntry = new MapEntry() {key = "value", value = filterValue};
            query.variables = new[] {mapEntry};
            return GetJobResults(query);
        }
        public JobResultCollection GetJobResults(WebServiceQuery query)
        {
            // Starting from an empty collection means a failed call returns an empty list rather
            // than null.
            var jobs = new JobResultCollection();
            try
            {
                jobs = jobService.listJobs(query);
                GetResultError = false;
            }
            catch (Exception exception)
            {
                GetResultError = true;
                log.Error("Get results error", exception);
                MessageBox.ShowError(Resources.GetResultsError, exception);
            }
            return jobs;
        
        }

        public JobResultCollection GetJobsByPage(WebServiceQuery query, long start, long count)
        {
            var jobs = new JobResultCollection();
            try
            {
                jobs = jobService.getJobsByPage(query, start, count);
                GetResultError = false;
            }
            catch (Exception exception)
            {
                GetResultError = true;
                log.Error("Get results error", exception);
                MessageBox.ShowError(Resources.GetResultsError, exception);
            }
            return jobs;
        }

        /// <summary>
        /// Returns 0 when the count call fails. Check GetResultError to tell that apart from a true
        /// zero.
        /// </summary>
        public long GetTotal(WebServiceQuery query)
        {
            var nResult = (long)0;
            try
            {
                nResult = jobService.getTotal(query);
                GetResultError = false;
            }
            catch (Exception exception)
            {
                GetResultError = true;
                log.Error("Get results error", exception);
                MessageBox.ShowError(Resources.GetResultsError, exception);
            }
            return nResult;
        }

        /// <summary>
        /// Unlike the queries, the command methods have no try/catch, so service exceptions reach
        /// the caller.
        /// </summary>
        public void JobExecutionPause(string executionID, string flowName)
        {
            jobService.PauseJob(executionID,flowName);
        }

        public void JobExecutionResume(string executionID, string flowName)
        {
            jobService.ResumeJob(executionID, flowName);
        }

        public void JobExecutionStop(string executionID, string flowName)
        {
            jobService.CancelJob(executionID, flowName);
        }

        public void DeleteJob(string executionID)
        {
            jobService.RemoveJob(executionID);
        }

        public ProcessFlowStatus[] GetProcessFlowStatus(string filter, object filterValue)
        {
            // Builds the query the same way as GetJobResults, with one variable keyed "value".
            WebServiceQuery query = new WebServiceQuery {filter = filter};
            MapEntry mapEntry = new MapEntry() {key = "value", value = filterValue};
            query.variables = new[] { mapEntry };
            return GetProcessFlowStatus(query);
        }

        public ProcessFlowStatus[] GetProcessFlowStatus(WebServiceQuery query)
        {
            // Stays null on failure, so callers must handle a null array. This overload does not
            // touch GetResultError.
            ProcessFlowStatus[] processFlows = null;
            try
            {
                processFlows = processflowService.ListProcessFlowStatus(query);
            }
            catch (Exception exception)
            {
                log.Error("Get results error", exception);
                MessageBox.ShowError(Resources.GetResultsError, exception);
            }
            return processFlows;
        }

        public ProcessFlowStatus[] ListProcessFlowStatusByPage(WebServiceQuery query, long start, long count)
        {
            ProcessFlowStatus[] processFlows = null;
            try
            {
                processFlows = processflowService.ListProcessFlowStatusByPage(query, start, count);
                GetResultError = false;
            }
            catch (Exception exception)
            {
                GetResultError = true;
                log.Error("Get results error", exception);
                MessageBox.ShowError(Resources.GetResultsError, exception);
            }
            return processFlows;
        }

        public long GetProcessFlowTotal(WebServiceQuery query)
        {
            long totalProcessFlows = 0;
            try
            {
                totalProcessFlows = processflowService.GetProcessFlowStatusCount(query);
                GetResultError = false;
            }
            catch (Exception exception)
            {
                GetResultError = true;
                log.Error("Get results error", exception);
                MessageBox.ShowError(Resources.GetResultsError, exception);
            }

            return totalProcessFlows;
        }

        public void ProcessFlowExecutionStop(String executionID)
        {
            processflowService.StopProcessFlow(executionID);
        }

        public void DeleteProcessFlowInstance(string executionID)
        {
            processflowService.RemoveProcessFlowStatus(executionID);
        }

        /// <summary>
        /// Grants the screen if either the job-status or the process-flow-status permission is
        /// held. Each check passes the permission's Name as both the id and the name, with its own
        /// computed mask.
        /// </summary>
        public override bool HasPermission()
        {
            return HasPermission(Permission.Name, Permission.Name, Permission.GetPermissionMask()) ||
                   HasPermission(ProcessflowPermission.Name, ProcessflowPermission.Name, ProcessflowPermission.GetPermissionMask());
        }

        public virtual bool HasDeleteProcessflowPermission(string id)
        {
            // Checks the caller-supplied id against the process-flow permission name using the
            // fixed mask 8 rather than GetPermissionMask(). It returns false if no process-flow
            // permission is set.
            return ProcessflowPermission != null && HasPermission(id, ProcessflowPermission.Name, 8);
        }
    }
}
