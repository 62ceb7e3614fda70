using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Elvizo.ESD.SAL;

using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// Class to manage the dataset for displaying the history of the activities and
    /// steps in the process flow
    /// </summary>
    public class ProcessFlowData
    {
        ProcessFlowDataSet instanceData;
        /// <summary>
        /// Constructor takes no parameters and will construct a 
        /// dataset for storing the activity and step details
        /// </summary>
        public ProcessFlowData()
        {
            instanceData = new ProcessFlowDataSet();
        }

        /// <summary>
        /// Gets the underlying strongly typed data set maintained 
        /// by the ProcessFlowData class 
        /// </summary>
        public ProcessFlowDataSet InstanceData { get { return instanceData; } }

        /// <summary>
        /// Gets the underlying process flow table maintained 
        /// by the ProcessFlowDataSet class 
        /// </summary>
        public ProcessFlowDataSet.ProcessFlowStatusDataTable ProcessFlowTable { get { return instanceData.ProcessFlowStatus; } }

        /// <summary>
        /// Gets the underlying activity/step table maintained 
        /// by the ProcessFlowDataSet class 
        /// </summary>
        public ProcessFlowDataSet.ActivityStatusDataTable ActivityTable { get { return instanceData.ActivityStatus; } }

        /// <summary>
        /// Merges the given array of process flow status values into the 
        /// underlying data set
        /// When the user scrolls the data in the grid, the results from the server 
        /// are passed to this method and if there are any new process flow or activity/steps
        /// in the new result, they are added in the dataset
        /// If any of the new results describes an existing process flow or activity/step, 
        /// the existing data is updated to new values
        /// </summary>
        /// <param name="processFlowStatus"></param>
        public void Load(ProcessFlowStatus[] processFlowStatus)
        {
            // Updating runs first so that rows added afterwards are not loaded a second time.
            // Together the two steps leave the flow table holding exactly the flows in this
            // result.
            UpdateExistingRows(processFlowStatus);
            AddNewProcessFlowResults(processFlowStatus);
        }

        private void AddNewProcessFlowResults(ProcessFlowStatus[] processFlowStatus)
        {
            foreach (ProcessFlowStatus status in processFlowStatus)
            {
                // If a process ID appears twice in the result, the second entry finds the row just
                // added and is skipped.
                ProcessFlowDataSet.ProcessFlowStatusRow processFlowRow = GetProcessFlowRow(status.ProcessId);
                if (processFlowRow == null)
                {
                    processFlowRow = ProcessFlowTable.NewProcessFlowStatusRow();
                    LoadProcessFlowRowData(processFlowRow, status);
                    // Activity rows are added only for flows that are new in this result.
                    // Activities of existing flows are handled in UpdateExistingRows.
                    ProcessFlowTable.Rows.Add(processFlowRow);

                    ActivityStatus[] statuses = status.ActivitiesStatus;
                    if (statuses != null && statuses.Length > 0)
                    {
                        foreach (ActivityStatus aStatus in statuses)
                        {
                            AddNewActivityRow(status.ProcessId, aStatus);
                        }
                    }
                }
            }
        }

        private void AddNewActivityRow(string processID, ActivityStatus aStatus)
        {
            ProcessFlowDataSet.ActivityStatusRow activityRow = ActivityTable.NewActivityStatusRow();
            LoadActivityRowData(activityRow, processID, aStatus);
            ActivityTable.Rows.Add(activityRow);
        }

        /// <summary>
        /// Removes all the rows in the underlying dataset
        /// </summary>
        public void RemoveProcessFlowData()
        {
            // Only ProcessFlowTable rows are removed directly here. Rows.Remove detaches each row
            // at once instead of marking it as deleted.
            List<ProcessFlowDataSet.ProcessFlowStatusRow> deleteRows = new List<ProcessFlowDataSet.ProcessFlowStatusRow>();
            DataRowCollection rowsCollection = ProcessFlowTable.Rows;
            foreach (ProcessFlowDataSet.ProcessFlowStatusRow row in rowsCollection)
            {
                // cannot directly remove the row within the foreach loop
                // because the iterator for collection is invalidated when 
                // the collection is modified, so instead the rows to be deleted
                // are added to a different collection which is accessed separtely
                // later on and then the element to be deleted is removed from the 
                // main collection.
                deleteRows.Add(row);    
            }
            foreach (ProcessFlowDataSet.ProcessFlowStatusRow row in deleteRows)
            {
                rowsCollection.Remove(row);
            }

        }

        private void UpdateExistingRows(ProcessFlowStatus[] processFlowStatus)
        {
            List<ProcessFlowDataSet.ProcessFlowStatusRow> removeRows = new List<ProcessFlowDataSet.ProcessFlowStatusRow>();
            DataRowCollection rowsCollection = ProcessFlowTable.Rows;
            foreach (ProcessFlowDataSet.ProcessFlowStatusRow row in rowsCollection)
            {
                ProcessFlowStatus status = GetProcessFlowResult(row.ProcessID, processFlowStatus);
                // A row whose process ID is absent from the result is dropped, so the table
                // follows the current result set.
                if (status == null)
                {
                    // keep track of the rows that need to be deleted now, because we cannot directly delete while iterating.
                    removeRows.Add(row);
                }
                else
                {
                    // When several results share an ID, the first match is the one loaded.
                    LoadProcessFlowRowData(row, status);
                    ActivityStatus[] statuses = status.ActivitiesStatus;
                    // If the result carries no activities, the existing activity rows of this flow
                    // are left unchanged rather than removed.
                    if (statuses != null && statuses.Length > 0)
                    {
                        // Updating must come before the obsolete-row pass. Otherwise activities
                        // that are new in this result would have no row yet when the removal check
                        // runs.
                        UpdateExistingActivityRows(status.ProcessId, statuses);
                        RemoveObsoleteActivityRows(status.ProcessId, statuses);
                    }
                }
            }
            foreach (ProcessFlowDataSet.ProcessFlowStatusRow row in removeRows)
            {
                rowsCollection.Remove(row);
            }
        }

        private void UpdateExistingActivityRows(string processID, ActivityStatus[] activitiesStatus)
        {
            foreach (ActivityStatus status in activitiesStatus)
            {
                // Activities are matched by label within the same process ID.
                ProcessFlowDataSet.ActivityStatusRow activityRow = GetActivityRow(processID, status.Label);
                if (activityRow == null)
                    AddNewActivityRow(processID, status);
                else
                    LoadActivityRowData(activityRow, processID, status);
            }
        }

        private void RemoveObsoleteActivityRows(string processID, ActivityStatus[] activitiesStatus)
        {
            List<ProcessFlowDataSet.ActivityStatusRow> removeRows = new List<ProcessFlowDataSet.ActivityStatusRow>();
            DataRowCollection rowsCollection = ActivityTable.Rows;
            foreach (ProcessFlowDataSet.ActivityStatusRow row in rowsCollection)
            {
                // Rows with a null or empty name never match a result, so they are removed here.
                if (row.ProcessID == processID && GetActivityResult(row.ActivityName, activitiesStatus) == null)
                {
                    removeRows.Add(row);
                }
            }
            foreach (ProcessFlowDataSet.ActivityStatusRow row in removeRows)
            {
                rowsCollection.Remove(row);
            }
        }

        private ProcessFlowStatus GetProcessFlowResult(string processID, ProcessFlowStatus[] processFlowStatus)
        {
            ProcessFlowStatus result = null;
            foreach (ProcessFlowStatus status in processFlowStatus)
            {
                if (status.ProcessId == processID)
                {
                    result = status;
                    break;
                }
            }
            return result;
        }

        private ActivityStatus GetActivityResult(string activityName, ActivityStatus[] activitiesStatus)
        {
            ActivityStatus result = null;
            // A null or empty name never matches, and the search returns null.
            if (!string.IsNullOrEmpty(activityName))
            {
                foreach (ActivityStatus status in activitiesStatus)
                {
                    if (activityName.Equals(status.Label))
                    {
                        result = status;
                        break;
                    }
                }
            }
            return result;
        }

        private ProcessFlowDataSet.ProcessFlowStatusRow GetProcessFlowRow(string processID)
        {
            ProcessFlowDataSet.ProcessFlowStatusRow resultRow = null;
            foreach (ProcessFlowDataSet.ProcessFlowStatusRow row in ProcessFlowTable.Rows)
            {
                if (row.ProcessID == processID)
                {
                    resultRow = row;
                    break;
                }

            }
            return resultRow;
        }

        private ProcessFlowDataSet.ActivityStatusRow GetActivityRow(string processID, string activityName)
        {
            ProcessFlowDataSet.ActivityStatusRow resultRow = null;
            // A null or empty label finds no row, so the caller adds a new one.
            if (!string.IsNullOrEmpty(activityName))
            {
                foreach (ProcessFlowDataSet.ActivityStatusRow row in ActivityTable.Rows)
                {
                    if (row.ProcessID == processID && activityName.Equals(row.ActivityName))
                    {
                        resultRow = row;
                        break;
                    }
                }
            }
            return resultRow;
        }

        private void LoadProcessFlowRowData(ProcessFlowDataSet.ProcessFlowStatusRow processFlowRow, ProcessFlowStatus status)
        {
            if (processFlowRow != null && status != null)
            {
                processFlowRow.ProcessID = status.ProcessId;
                processFlowRow.ProcessNum = status.ProcessNum;
                // Null strings from the server are stored as empty strings.
                processFlowRow.ProcessFlowID = ConvertToNonNullString(status.ProcessFlowId);
                processFlowRow.StartedBy = ConvertToNonNullString(status.StartedBy);
                processFlowRow.State = ConvertToNonNullString(status.State);
                processFlowRow.Started = GetTime(status.Started);
                processFlowRow.Finished = GetTime(status.Finished);
                processFlowRow.Comments = GetProcessFlowComments(status.Comments);
            }
        }

        private void LoadActivityRowData(ProcessFlowDataSet.ActivityStatusRow activityRow, string processId, ActivityStatus status)
        {
            if (activityRow != null && status != null)
            {
                activityRow.ProcessID = processId;
                activityRow.ActivityName = status.Label;
                activityRow.State = status.State;
                // The return code is stored as text. A missing code becomes an empty string, and a
                // code of 8 becomes "8".
                activityRow.ReturnCode = GetReturnCode(status.ReturnCode);
                activityRow.Started = GetTime(status.Started);
                activityRow.Finished = GetTime(status.Finished);
                activityRow.Comment = status.Comment;
            }
        }

        private string GetProcessFlowComments(string[] comments)
        {
            string commentString = string.Empty;
            if (comments != null && comments.Length > 0)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string comment in comments)
                {
                    // Every comment, including the last, is followed by CRLF. For example, a and b
                    // become "a\r\nb\r\n". Null or empty input gives an empty string.
                    builder.AppendFormat("{0}\r\n", comment);
                }
                commentString = builder.ToString();
            }
            return commentString;
        }

        private string ConvertToNonNullString(string input)
        {
            string result = string.Empty;
            if (input != null)
                result = input;

            return result;
        }

        private DateTime GetTime(DateTime? inputTime)
        {
            // A missing time is filled with the local time at load. An unfinished flow therefore
            // shows a Finished value that moves forward on each load.
            DateTime resultTime = DateTime.Now;
            if (inputTime != null && inputTime.HasValue)
                resultTime = (DateTime)inputTime;

            return resultTime;
        }

        private string GetReturnCode(long? returnCode)
        {
            string resultString = string.Empty;
            if (returnCode != null && returnCode.HasValue)
                resultString = ((long)returnCode).ToString();

            return resultString;
        }
    }
}
