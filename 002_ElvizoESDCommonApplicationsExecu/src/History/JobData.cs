/*
 * Mirrors a collection of job results into a typed data set, keeping one Job row per job ID and,
 * optionally, ResourceBundles rows keyed by bundle ID. Load reconciles the tables in place rather
 * than rebuilding them. It refreshes or drops existing job rows, adds rows for unseen jobs, then
 * drops bundle rows that no incoming job still lists. Whether bundles are tracked is derived from
 * the Job table's child relations. ID lookups are linear scans that return the first match.
 */
namespace Elvizo.ESD.Common.Applications.Execution.History
{
    using System.Collections.Generic;
    using Elvizo.ESD.SAL.DataTypes;

    public class JobData
    {
        /// <summary>
        /// This one data set holds both the Job and ResourceBundles tables, and JobTable and
        /// JobDataSet hand out the same objects that Load changes.
        /// </summary>
        private JobDataSet jobDataSet;

        /// <summary>
        /// Creates a new job data instance with its own data set.
        /// </summary>
        public JobData ()
        {
            this.jobDataSet = new JobDataSet();
        }

        /// <summary>
        /// Gets the job data table.
        /// </summary>
        public JobDataSet.JobDataTable JobTable
        {
            get
            {
                return this.jobDataSet.Job;
            }
        }

        /// <summary>
        /// Gets the job data set that contains the data in the internal data table.
        /// </summary>
        public JobDataSet JobDataSet
        {
            get
            {
                return this.jobDataSet;
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether to include resource bundle information in the data.
        /// </summary>
        public bool UseResourceBundles
        {
            get
            {
                // Tracking is on while the Job table has at least one child relation; no separate
                // field stores it.
                return this.jobDataSet.Job.ChildRelations.Count > 0;
            }
            set
            {
                // Only false has an effect: clearing the relations switches tracking off, and
                // assigning true afterwards does not restore it.
                if (!value)
                {
                    this.jobDataSet.Job.ChildRelations.Clear();
                }
            }
        }

        /// <summary>
        /// Loads the specified job results in the data set.
        /// </summary>
        public void Load(JobResultCollection jobResults)
        {
            // Updating before adding means rows created by AddNewJobResults are loaded once, not
            // again by the update pass.
            this.UpdateExistingRows(jobResults);
            this.AddNewJobResults(jobResults);
            // Cleanup reads the incoming results rather than the table, so a bundle row survives
            // only if some job in jobResults still lists its ID.
            this.RemoveObsoleteResourceBundles(jobResults);
        }

        private void AddNewJobResults(JobResultCollection jobResults)
        {
            foreach (JobResult result in jobResults)
            {
                JobDataSet.JobRow row = this.GetRow(result.id);
                // Null means no row has this ID yet; a duplicate ID later in jobResults finds the
                // row just added and is skipped.
                if (row == null)
                {
                    row = this.JobTable.NewJobRow();
                    this.LoadRowData(row, result);
                    this.JobTable.Rows.Add(row);
                }
            }
        }

        private void UpdateExistingRows(JobResultCollection jobResults)
        {
            // Rows are removed after the loop because removing from a DataRowCollection while
            // enumerating it makes the enumerator throw.
            List<JobDataSet.JobRow> removedRows = new List<JobDataSet.JobRow>();
            System.Data.DataRowCollection rows = this.JobTable.Rows;
            foreach (JobDataSet.JobRow row in rows)
            {
                JobResult result = this.GetJobResult(row.ID, jobResults);
                // A row whose ID no result carries is dropped; otherwise its columns are
                // overwritten from the matching result.
                if (result == null)
                {
                    removedRows.Add(row);
                }
                else
                {
                    this.LoadRowData(row, result);
                }
            }
            foreach (JobDataSet.JobRow removedRow in removedRows)
            {
                rows.Remove(removedRow);
            }
        }

        private JobResult GetJobResult(string jobID, JobResultCollection jobResults)
        {
            // Returns the first result with this ID, or null if none matches.
            JobResult existingJobResult = null;
            foreach (JobResult jobResult in jobResults)
            {
                if (jobResult.id == jobID)
                {
                    existingJobResult = jobResult;
                    break;
                }
            }
            return existingJobResult;
        }

        private JobDataSet.JobRow GetRow (string jobID)
        {
            JobDataSet.JobRow existingRow = null;
            foreach (JobDataSet.JobRow row in this.JobTable.Rows)
            {
                if (row.ID == jobID)
                {
                    existingRow = row;
                    break;
                }
            }
            return existingRow;
        }

        private void LoadRowData(JobDataSet.JobRow row, JobResult job)
        {
            row.ID = job.id;
            row.Num = job.num;
            // Processed is the sum of the three counts, taken before the cast to int; for example,
            // 6 succeeded, 3 failed and 1 malformed give 10.
            row.Processed = (int)(job.recordsFailed + job.recordsMalformed + job.recordsSucceeded);
            row.Succeeded = (int)job.recordsSucceeded;
            row.Failed = (int)job.recordsFailed;
            row.Malformed = (int)job.recordsMalformed;
            // Report holds the number of reports, not the reports themselves.
            row.Report = job.reports.Length;
            row.Started = job.started;
            // Finished is set only when it is later than Started; an equal or earlier value leaves
            // the column null.
            if (job.finished > job.started)
            {
                row.Finished = job.finished;
            }
            else
            {
                row.SetFinishedNull();
            }
            // Null text fields are stored as empty strings.
            row.Name = this.ConvertToNonNullString(job.name);
            row.User = this.ConvertToNonNullString(job.user);
            row.Status = this.ConvertToNonNullString(job.status);
            row.Comment = this.ConvertToNonNullString(job.comment);

            if (this.UseResourceBundles)
            {
                foreach (ResourceBundleDescriptor bundle in job.resourceBundles)
                {
                    // A bundle is added only if no row has its ID yet, including rows added for
                    // other jobs, and existing bundle rows are never refreshed.
                    if (!this.IsExistingResourceBundle(bundle))
                    {
                        JobDataSet.ResourceBundlesRow bundleRow = this.jobDataSet.ResourceBundles.NewResourceBundlesRow();
                        this.LoadResourceData(bundleRow, bundle, job.id);
                        this.jobDataSet.ResourceBundles.AddResourceBundlesRow(bundleRow);
                    }
                }
            }
        }

        private bool IsExistingResourceBundle(ResourceBundleDescriptor resource)
        {
            foreach (JobDataSet.ResourceBundlesRow row in this.jobDataSet.ResourceBundles.Rows)
            {
                if (row.ID.Equals(resource.id))
                {
                    return true;
                }
            }
            return false;
        }

        private void RemoveObsoleteResourceBundles(JobResultCollection jobs)
        {
            if (this.UseResourceBundles)
            {
                // Collects every bundle ID from every incoming job, then removes bundle rows whose
                // ID is absent, again after the scan rather than during it.
                List<string> jobResourceIDs = new List<string>();
                foreach (JobResult job in jobs)
                {
                    foreach (ResourceBundleDescriptor bundle in job.resourceBundles)
                    {
                        jobResourceIDs.Add(bundle.id);
                    }
                }

                List<JobDataSet.ResourceBundlesRow> bundlesToRemove = new List<JobDataSet.ResourceBundlesRow>();
                foreach (JobDataSet.ResourceBundlesRow row in this.jobDataSet.ResourceBundles.Rows)
                {
                    if (!jobResourceIDs.Contains(row.ID))
                    {
                        bundlesToRemove.Add(row);
                    }
                }

                foreach (JobDataSet.ResourceBundlesRow bundleRow in bundlesToRemove)
                {
                    this.jobDataSet.ResourceBundles.RemoveResourceBundlesRow(bundleRow);
                }
            }
        }

        private void LoadResourceData(JobDataSet.ResourceBundlesRow row, ResourceBundleDescriptor resource, string jobID)
        {
            // JobID points to the job that was being loaded when this bundle ID was first seen.
            row.JobID = jobID;
            row.ID = resource.id;
            row.Source = resource.source;
            row.Type = resource.type;
        }

        private string ConvertToNonNullString (string input)
        {
            string output = string.Empty;

            // Null becomes string.Empty; any other value is returned as is.
            if (input != null)
            {
                output = input;
            }

            return output;
        }
    }
}
