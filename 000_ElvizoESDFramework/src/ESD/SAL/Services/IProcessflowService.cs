using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's process flow store and runner.
    /// </summary>
    public interface IProcessflowService : IFlowManager
    {
        /// <summary>
        /// Stores a new process flow.
        /// </summary>
        void AddDefinition(ProcessFlowDefinition processFlow);

        /// <summary>
        /// Replaces a stored process flow.
        /// </summary>
        void UpdateDefinition(ProcessFlowDefinition processFlow);

        /// <summary>
        /// The stored process flow, or null.
        /// </summary>
        ProcessFlowDefinition GetDefinition(string processFlowId);

        /// <summary>
        /// Checks the process flow out to the current user and returns it.
        /// </summary>
        ProcessFlowDefinition CheckOut(string processFlowId);

        /// <summary>
        /// Releases the current user's check-out.
        /// </summary>
        void CheckIn(string processFlowId);

        /// <summary>
        /// Whether a process flow with the ID is stored.
        /// </summary>
        bool ProcessFlowExists(string processFlowId);

        /// <summary>
        /// Deletes the stored process flow.
        /// </summary>
        void DeleteProcessFlow(string processFlowId);

        /// <summary>
        /// The summaries of all stored process flows.
        /// </summary>
        ProcessFlowDescriptor[] GetDescriptors();

        /// <summary>
        /// The summary of the stored process flow, or null.
        /// </summary>
        ProcessFlowDescriptor GetDescriptor(string processFlowId);

        /// <summary>
        /// The server's validation errors for the process flow.
        /// </summary>
        ValidationResults ValidateProcessFlowDefinition(ProcessFlowDefinition processFlow);

        /// <summary>
        /// The XML of the process flow, as an export file holds it.
        /// </summary>
        string ExportProcessFlow(ProcessFlowDefinition processFlow);

        /// <summary>
        /// The XML of the stored process flow, as an export file holds it.
        /// </summary>
        string ExportProcessFlowByID(string processFlowId);

        /// <summary>
        /// Stores the process flow an export file holds.
        /// </summary>
        ProcessFlowDefinition ImportProcessFlow(string processFlowXml, bool overwrite);

        /// <summary>
        /// Starts a process of the process flow.
        /// </summary>
        ProcessFlowSubmitInfo SubmitProcessFlow(ProcessFlowDefinition processFlow);

        /// <summary>
        /// The state of the process; null while the server does not know it yet.
        /// </summary>
        string GetExecutionState(string processId);

        /// <summary>
        /// The local files the process needs now.
        /// </summary>
        FileResource[] GetFileResources(string processId);

        /// <summary>
        /// The process flow as it was when the process started.
        /// </summary>
        ProcessFlowDefinition GetSnapshot(string processId);

        /// <summary>
        /// The processes the query selects.
        /// </summary>
        ProcessFlowStatus[] ListProcessFlowStatus(WebServiceQuery query);

        /// <summary>
        /// One page of the processes the query selects.
        /// </summary>
        ProcessFlowStatus[] ListProcessFlowStatusByPage(WebServiceQuery query, long start, long count);

        /// <summary>
        /// How many processes the query selects.
        /// </summary>
        long GetProcessFlowStatusCount(WebServiceQuery query);

        /// <summary>
        /// Stops the process.
        /// </summary>
        void StopProcessFlow(string processId);

        /// <summary>
        /// Removes the process from the history.
        /// </summary>
        void RemoveProcessFlowStatus(string processId);

        /// <summary>
        /// The notification as a process would send it.
        /// </summary>
        Notification PreviewNotification(NotificationDefinition notification);
    }
}
