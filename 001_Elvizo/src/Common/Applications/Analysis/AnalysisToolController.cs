using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Common.Applications.Analysis.Interfaces;
using Infragistics.Win.UltraWinDock;
using log4net;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

namespace Common.Applications.Analysis
{
    /// <summary>
    /// The analysis tool of one dataflow editor: it follows each job the editor submits as a row of
    /// the analysis pane's job list (job, dataflow, status, started, finished, records), reads the
    /// row again from the job service while the job is running or paused, and brings the pane to
    /// the front when a job is submitted.
    /// </summary>
    public class AnalysisToolController : IAnalysisToolController
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AnalysisToolController));

        private const string Running = "running";
        private const string Paused = "paused";
        private const string JobFilter = "this.id = :value";

        private static readonly string[] Columns = { "Job", "Dataflow", "Status", "Started", "Finished", "Records" };

        private readonly Dictionary<string, ListViewItem> followed = new Dictionary<string, ListViewItem>();
        private readonly Timer refreshTimer = new Timer();

        private DockablePaneBase analysisPane;

        public AnalysisToolController()
        {
            refreshTimer.Interval = 1000;
            refreshTimer.Tick += delegate { RefreshJobs(); };
        }

        /// <summary>
        /// The list of the analysis pane, shared by the editors; each submitted job is a row of it.
        /// </summary>
        public ListView JobList { get; set; }

        public DockablePaneBase AnalysisPane
        {
            set { analysisPane = value; }
        }

        /// <summary>
        /// Adds a row for the job, fills it from the job service and shows the pane.
        /// </summary>
        public void OnJobSubmitted(String jobId)
        {
            if (JobList == null || string.IsNullOrEmpty(jobId))
            {
                return;
            }
            if (JobList.Columns.Count == 0)
            {
                foreach (string column in Columns)
                {
                    JobList.Columns.Add(column, 110);
                }
                JobList.View = View.Details;
            }
            ListViewItem row;
            if (!followed.TryGetValue(jobId, out row))
            {
                row = new ListViewItem(jobId);
                for (int i = 1; i < Columns.Length; i++)
                {
                    row.SubItems.Add(string.Empty);
                }
                JobList.Items.Insert(0, row);
                followed[jobId] = row;
            }
            RefreshJobs();
            if (analysisPane != null)
            {
                analysisPane.Closed = false;
                analysisPane.Show();
                analysisPane.Activate();
            }
        }

        /// <summary>
        /// Reads the followed jobs again; a job that has ended is no longer read.
        /// </summary>
        private void RefreshJobs()
        {
            List<string> ended = new List<string>();
            foreach (KeyValuePair<string, ListViewItem> job in followed)
            {
                JobResult result = null;
                try
                {
                    WebServiceQuery query = new WebServiceQuery
                    {
                        filter = JobFilter,
                        variables = new[] { new MapEntry { key = "value", value = job.Key } }
                    };
                    foreach (JobResult candidate in ServiceFacade.Instance.JobService.listJobs(query))
                    {
                        result = candidate;
                    }
                }
                catch (Exception e)
                {
                    log.Warn("The status of job " + job.Key + " can't be read", e);
                }
                if (result == null)
                {
                    ended.Add(job.Key);
                    continue;
                }
                ShowJob(job.Value, result);
                if (result.status != Running && result.status != Paused)
                {
                    ended.Add(job.Key);
                }
            }
            foreach (string jobId in ended)
            {
                followed.Remove(jobId);
            }
            refreshTimer.Enabled = followed.Count > 0;
        }

        private static void ShowJob(ListViewItem row, JobResult result)
        {
            row.SubItems[1].Text = result.name;
            row.SubItems[2].Text = result.status;
            row.SubItems[3].Text = result.started == DateTime.MinValue ? string.Empty : result.started.ToString("G");
            row.SubItems[4].Text = result.finished == DateTime.MinValue ? string.Empty : result.finished.ToString("G");
            row.SubItems[5].Text = (result.recordsSucceeded + result.recordsFailed + result.recordsMalformed).ToString();
        }
    }
}
