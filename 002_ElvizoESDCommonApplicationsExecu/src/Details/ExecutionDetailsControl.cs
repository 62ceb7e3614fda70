/*
 * Shows the details of one process flow or job execution. A tree on the left lists the execution
 * info, its activities or reports, and the flow definition, and the panel on the right shows the
 * control for the selected node. Callers pass the model, the execution id and the kind through
 * Initialize. InitializeDetails then fetches the status rows and fills the status control,
 * flowName, processState and the activity or report arrays that PopulateTreeView turns into nodes.
 * Selecting a node swaps the single control in the right panel, loading definition canvases and
 * report files on demand. A timer and the command buttons both end in RefreshDetails, which
 * refetches the data and rebuilds the tree.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Configuration;
using log4net;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.Misc;
using Elvizo.ESD.CM;
using Elvizo.ESD.Core;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.EnterpriseServer.PlugInSDK;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Opening;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Opening;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Execution.History;
using Elvizo.ESD.Common.Applications.Execution.Properties;
using MessageBox = Elvizo.ESD.CM.MessageBox;

namespace Elvizo.ESD.Common.Applications.Execution.Details
{
    [HelpTopic()]
    public partial class ExecutionDetailsControl : UserControl, IHelpTopic
    {
        #region Members
        /// <summary>
        /// Class-wide logger, used for report download and display errors.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// State names are compared with OrdinalIgnoreCase, so "Running" and "RUNNING" both match
        /// runningState.
        /// </summary>
        private const string readyState = "ready";
        private const string runningState = "running";
        private const string pausedState = "paused";
        private const string reportingState = "reporting";
        /// <summary>
        /// Node keys for the fixed tree nodes; ultraTree1_AfterSelect switches on these same
        /// values, so renaming one means changing both places.
        /// </summary>
        private const string treeKeyProcessFlowID = "ProcessFlowIDKey";
        private const string treeKeyExecutionInfo = "ExecutionInfoKey";
        private const string treeKeyProcessFlowDefinition = "ProcessFlowDefinition";
        private const string treeKeyJobName = "JobName";
        private const string treeKeyJobDefinition = "JobDefinition";
        private const string treeKeyReport = "Reports";
        /// <summary>
        /// Settings key that Initialize reads to set the refresh timer interval.
        /// </summary>
        private const string ExecutionTimeoutString = "EXECUTION_TIMEOUT";
        /// <summary>
        /// Server path for a report; DownloadReport fills {0} with the report id and resolves it to
        /// a URL through the service connection.
        /// </summary>
        private const string ReportPathFormat = "/managers/PlatformConfiguration/jobs/report/{0}";

        /// <summary>
        /// Chooses the process flow branch (true) or the job branch (false) in every method that
        /// differs between the two kinds.
        /// </summary>
        private bool showProcessFlowDetail;
        private string executionID;
        /// <summary>
        /// Holds the process flow id or the job name from the first status row; it labels the root
        /// node and is passed to the job commands.
        /// </summary>
        private string flowName;
        private readonly string treeLabelExecutionInfo = Resources.treeLabelExecutionInfo;
        private readonly string treeLabelProcessFlowDefinition = Resources.treeLabelProcessFlowDef;
        private readonly string treeLabelJobDefinition = Resources.treeLabelJobDef;
        private readonly string treeLabelReport = Resources.treeLabelReport;
        /// <summary>
        /// Source of all status queries and execution commands; set by Initialize.
        /// </summary>
        private ExecutionHistoryModel executionHistoryModel;

        private ProcessFlowStatusControl processFlowStatusControl;
        private ActivityStatusControl activityStatusControl;
        /// <summary>
        /// Activities of the current process flow execution; each one becomes a tree node keyed by
        /// its ActivityId.
        /// </summary>
        private ActivityStatus[] activitiesStatus;
        private ProcessFlowOpenHelper processFlowOpenHelper;
        /// <summary>
        /// Empty until a status row is loaded, and an empty state matches none of the active
        /// states, so OnActive will not start the timer before then.
        /// </summary>
        private string processState = string.Empty;

        private JobStatusControl jobStatusControl;
        private ReportControl reportControl;
        /// <summary>
        /// Reports of the current job execution; each one becomes a tree node keyed by its id.
        /// </summary>
        private ReportDescriptor[] reportDescriptors;
        /// <summary>
        /// System-wide report settings, fetched on the first call to CheckReportNode and reused for
        /// the control's lifetime.
        /// </summary>
        private ReportConfiguration globalReportConfiguration;
        private DataflowOpenHelper dataflowOpenHelper;
        /// <summary>
        /// Cached process flow canvas; when it is null, the next definition selection fetches the
        /// snapshot again.
        /// </summary>
        private CanvasControl canvasControl;
        /// <summary>
        /// Cached job definition view; when it is null, the next job definition selection opens the
        /// dataflow again.
        /// </summary>
        private IEditContextControl _editContextControl;
        /// <summary>
        /// Editing context of the opened job definition; OnOpenEmbeddedFlowEvent needs it to open
        /// embedded flows inside that view.
        /// </summary>
        private DataflowEditingContext _editingContext;

        /// <summary>
        /// The control last placed in the right panel, which ultraTree1_AfterSelect docks to fill
        /// after a selection.
        /// </summary>
        private Control control;
        private EventHelper _eventHelper;
        #endregion

        public ExecutionDetailsControl()
        {
            // The designer must build the child controls first; the subscriptions then create
            // _eventHelper, which the EventMediator property depends on.
            InitializeComponent();
            InitializeEventSubscriptions();
        }

        /// <summary>
        /// Last state reported by the status query, or an empty string if none has loaded yet.
        /// </summary>
        public string ProcessState
        {
            get { return processState; }
        }

        public DataflowOpenHelper DataflowOpenHelper
        {
            get { return dataflowOpenHelper; }
            set { dataflowOpenHelper = value; }
        }

        public ProcessFlowOpenHelper ProcessFlowOpenHelper
        {
            get { return processFlowOpenHelper; }
            set { processFlowOpenHelper = value; }
        }

        public IEventMediator EventMediator
        {
            // Forwards to the event helper created in the constructor, through which the
            // OpenEmbeddedFlowEvent subscription is registered.
            get { return _eventHelper.EventMediator; }
            set { _eventHelper.EventMediator = value; }
        }

        #region Public Methods

        public string Topic
        {
            get
            {
                // Help page name. It switches to a different page only when the
                // "elvizo/applicationId" configuration section is exactly "ED".
                string topic = "Job_Details.html";
                string applicationId = ConfigurationManager.GetSection("elvizo/applicationId") as string;
                if (!string.IsNullOrEmpty(applicationId) &&
                     applicationId == "ED")
                {
                    topic = "Use_Job_Manager.html";
                }
                return topic;
            }
        }

        /// <summary>
        /// Initialize the ExecutionDetailsControl with a ExecutionHistoryModel and a flow to be translated 
        /// into a tree structure for the UI.
        /// </summary>
        /// <param name="executionModel"> execution History Model</param>
        /// <param name="id"> execution id of the process flow or job</param>
        /// <param name="isProcessFlow"> true if the execution is a process flow, false otherwise</param>
        public void Initialize(ExecutionHistoryModel executionModel, string id, bool isProcessFlow)
        {
            // Important: cleanup any previous views
            canvasControl = null;
            // Clearing both cached views makes the next definition selection load the snapshot for
            // the new execution id instead of showing the previous flow.
            _editContextControl = null;
        
            // Only stores state; nothing is fetched until InitializeDetails runs.
            executionHistoryModel = executionModel;
            showProcessFlowDetail = isProcessFlow;
            executionID = id;

            // refreshTimer interval initialized.
            refreshTimer.Interval = Settings.LoadIntSetting(ExecutionTimeoutString, 30000);
        }

        public void InitializeDetails()
        {
            // Both queries filter on the execution id through the ":value" parameter. Their
            // results set flowName, processState and the activity or report arrays that
            // PopulateTreeView reads, so this should run before the tree is built.
            if (showProcessFlowDetail)
                InitializeProcessFlowDetails(executionHistoryModel.GetProcessFlowStatus("id = :value", executionID));
            else
                InitializeJobDetails(executionHistoryModel.GetJobResults("id = :value", executionID));
        }

        /// <summary>
        /// Method PopulateTreeView: This method is called to build the part of the control where the
        /// user can select elements in the execution or definition of the job.
        /// </summary>
        public void PopulateTreeView()
        {
            // Clearing first lets RefreshDetails rebuild the whole tree on every tick without
            // duplicating nodes.
            ultraTree1.Nodes.Clear();

            if (showProcessFlowDetail)
                PopulateTreeViewForProcessFlowDetails();
            else
                PopulateTreeViewForJobDetails();
            
            ultraTree1.ExpandAll();
        }

        public void ShutDown()
        {
            // Stops periodic refreshes; RefreshDetails also calls this on errors and when the
            // state becomes terminal.
            if (refreshTimer.Enabled)
                refreshTimer.Stop();
        }

        /// <summary>
        /// Starts the refresh timer while the execution is still ready, running or paused
        /// </summary>
        public void OnActive()
        {
            // Guards against restarting a timer that is already running.
            if (!refreshTimer.Enabled)
            {
                // Only ready, running and paused start the timer here, while RefreshDetails also
                // keeps it going in the reporting state.
                if ((string.Compare(processState, readyState, StringComparison.OrdinalIgnoreCase) == 0) ||
                    (string.Compare(processState, runningState, StringComparison.OrdinalIgnoreCase) == 0) ||
                    (string.Compare(processState, pausedState, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    refreshTimer.Start();
                }
            }
        }

        /// <summary>
        /// Reloads the execution details and stops refreshing once the execution has ended
        /// </summary>
        public void RefreshDetails()
        {
            // When the model reports a result error, refreshing stops without refetching, so the
            // last shown details stay on screen.
            if (executionHistoryModel.GetResultError)
            {
                ShutDown();
                return;
            }

            // Refetching then rebuilding recreates the nodes from the new data; the right panel
            // keeps its current control.
            InitializeDetails();
            PopulateTreeView();

            // Any state outside ready, running, paused and reporting counts as finished. For
            // example, "Running" keeps the timer going, while any other value, including an empty
            // string, stops it.
            if ((string.Compare(processState, readyState, StringComparison.OrdinalIgnoreCase) != 0) &&
                (string.Compare(processState, runningState, StringComparison.OrdinalIgnoreCase) != 0) &&
                (string.Compare(processState, pausedState, StringComparison.OrdinalIgnoreCase) != 0) &&
                (string.Compare(processState, reportingState, StringComparison.OrdinalIgnoreCase) != 0))
            {
                ShutDown();
            }

            // Enables or disables the command buttons to fit the refreshed state.
            if (showProcessFlowDetail)
                processFlowStatusControl.EnableProcessFlowControlButtons(processState);
            else
                jobStatusControl.EnableJobControlButtons(processState);
        }

        #endregion

        #region Event Handlers
        private void ExecutionDetailsControl_Load(object sender, EventArgs e)
        {
            // Sizes the tree from the control's height and gives the right panel the same height
            // before the first tree build.
            ultraTree1.Height = this.Height - 48;
            controlPanel.Height = ultraTree1.Height;
            // Builds the tree from the details already loaded, then starts refreshing if the
            // execution is still active.
            PopulateTreeView();
            OnActive();
        }

        void ultraTree1_AfterSelect(object sender, SelectEventArgs e)
        {
            // An empty selection changes nothing, so the panel keeps its current control.
            if (e.NewSelections.Count > 0)
            {
                this.Cursor = Cursors.WaitCursor;

                // Only the first selected node is used. Activity and report nodes, which are keyed
                // by their ids, match none of the fixed keys and are handled by the checks after
                // the switch.
                switch (e.NewSelections[0].Key)
                {
                    case treeKeyJobDefinition:
                        ShowJobCanvas();
                        break;

                    case treeKeyProcessFlowDefinition:
                        ShowProcessFlowCanvas();
                        break;

                    case treeKeyExecutionInfo:
                        if (showProcessFlowDetail)
                            ShowProcessFlowStatus();
                        else
                            ShowJobStatus();
                        break;

                    // The root node has nothing of its own to show, so the panel keeps its current
                    // control.
                    case treeKeyProcessFlowID: // do no op, this is only level in the tree
                        break;
                }

                // regardless if its the process flow or job details, check for activity or report
                // nodes so they can also be shown
                if (showProcessFlowDetail)
                    CheckActivityNode(e.NewSelections[0].Key);
                else
                    CheckReportNode(e.NewSelections[0].Key);

                // Docks whichever control is now in the panel, including one that was already
                // there before this selection.
                if (control != null)
                    control.Dock = DockStyle.Fill;
                
                Cursor = Cursors.Default;
            }
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // Each tick refetches and rebuilds; the interval comes from Initialize.
            RefreshDetails();
        }

        private void CancelProcessFlowButton_Click(object sender, EventArgs e)
        {
            // The prior cursor is restored in finally, and the details are refreshed whether or
            // not the stop call threw, so the state and buttons reflect the server.
            Cursor priorCursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                executionHistoryModel.ProcessFlowExecutionStop(executionID);
            }
            catch (Exception ex)
            {
                // A failed stop shows a warning or an error dialog, depending on the inner
                // exception; see ShowException.
                ShowException(ex, Resources.CannotCancelProcessFlow, Resources.ExecutionDetailsString);
            }
            finally
            {
                RefreshDetails();
                Cursor = priorCursor;
            }
        }

        private void CancelJobButton_Click(object sender, EventArgs e)
        {
            Cursor priorCursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Job commands pass the job name in flowName along with the execution id.
                executionHistoryModel.JobExecutionStop(executionID, flowName);
            }
            catch (Exception ex)
            {
                ShowException(ex, Resources.CannotCancelJobString, Resources.ExecutionDetailsString);
            }
            finally
            {
                RefreshDetails();
                Cursor = priorCursor;
            }
        }

        private void ResumeJobButton_Click(object sender, EventArgs e)
        {
            Cursor priorCursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                executionHistoryModel.JobExecutionResume(executionID, flowName);
            }
            catch (Exception ex)
            {
                ShowException(ex, Resources.CannotResumeJobString, Resources.ExecutionDetailsString);
            }
            finally
            {
                RefreshDetails();
                Cursor = priorCursor;
            }
        }

        private void PauseJobButton_Click(object sender, EventArgs e)
        {
            Cursor priorCursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                executionHistoryModel.JobExecutionPause(executionID, flowName);
            }
            catch (Exception ex)
            {
                ShowException(ex, Resources.CannotPauseJobString, Resources.ExecutionDetailsString);
            }
            finally
            {
                RefreshDetails();
                Cursor = priorCursor;
            }
        }

        /// <summary>
        /// When the job status control first loads, its buttons are set from the state loaded
        /// before it was shown.
        /// </summary>
        private void jobStatusControl_Load(object sender, EventArgs e)
        {
            jobStatusControl.EnableJobControlButtons(processState);
        }

        private void processFlowStatusControl_Load(object sender, EventArgs e)
        {
            processFlowStatusControl.EnableProcessFlowControlButtons(processState);
        }
        #endregion

        #region Process Flow Specific
        /// <summary>
        /// InitializeProcessFlowDetails
        /// </summary>
        public void InitializeProcessFlowDetails(ProcessFlowStatus[] processFlowStatus)
        {
            // A null or empty result leaves every field as it was, so a refresh that finds no row
            // keeps showing the previous details and state.
            if ((processFlowStatus != null) &&
                (processFlowStatus.Length > 0))
            {
                // Only the first row is used, since the query filters on a single execution id.
                flowName = processFlowStatus[0].ProcessFlowId;
                processState = processFlowStatus[0].State;

                // The status control is created once and reused, so its button handlers are
                // attached only once across refreshes.
                if (processFlowStatusControl == null)
                    InitializeProcessFlowStatusControl();

                processFlowStatusControl.ProcessId = processFlowStatus[0].ProcessNum.ToString(CultureInfo.InvariantCulture);
                processFlowStatusControl.ProcessFlowID = processFlowStatus[0].ProcessFlowId;
                processFlowStatusControl.StartedBy = processFlowStatus[0].StartedBy;
                processFlowStatusControl.State = processFlowStatus[0].State;
                processFlowStatusControl.Started = processFlowStatus[0].Started.ToString();
                processFlowStatusControl.Finished = GetEndedTime(processFlowStatus[0].Started,
                                                                 processFlowStatus[0].Finished);
                // Each comment is followed by CRLF, so ["a", "b"] becomes "a\r\nb\r\n".
                StringBuilder sb = new StringBuilder();
                foreach (string comment in processFlowStatus[0].Comments)
                {
                    sb.AppendFormat("{0}\r\n", comment);
                }
                processFlowStatusControl.Comments = sb.ToString();
                // Stored for PopulateTreeView and CheckActivityNode, which match tree keys against
                // each ActivityId.
                activitiesStatus = processFlowStatus[0].ActivitiesStatus;
            }
        }

        private ProcessFlowDefinition GetProcessFlowDefinition()
        {
            ProcessFlowDefinition processFlowDefinition = null;

            try
            {
                // Fetches the definition snapshot stored for this execution id.
                processFlowDefinition = ServiceFacade.Instance.ProcessflowService.GetSnapshot(executionID);
            }
            catch (Exception ex)
            {
                // Failures are reported to the user and turned into a null result, which
                // ShowProcessFlowCanvas then treats as an unavailable flow.
                ShowException(ex, Resources.ProblemWithProcessFlowDefinition, Resources.ExecutionDetailsString);
            }

            return processFlowDefinition;
        }

        /// <summary>
        /// Initializes the process flow status control
        /// </summary>
        private void InitializeProcessFlowStatusControl()
        {
            // Called only while the field is null, which keeps each handler subscribed a single
            // time.
            processFlowStatusControl = new ProcessFlowStatusControl();

            processFlowStatusControl.Load += processFlowStatusControl_Load;
            processFlowStatusControl.CancelProcessFlowButton.Click += CancelProcessFlowButton_Click;
        }

        /// <summary>
        /// CheckActivityNode
        /// </summary>
        /// <param name="key"></param>
        private void CheckActivityNode(string key)
        {
            // activitiesStatus is set only by a non-empty InitializeProcessFlowDetails result.
            // Until then there are no activities to match.
            if (activitiesStatus != null)
            foreach (ActivityStatus activityStatus in activitiesStatus)
            {
                // Keys match activity ids with a case-sensitive ordinal comparison, and the first
                // match wins.
                if (string.Compare(key, activityStatus.ActivityId, StringComparison.Ordinal) == 0)
                {   // we have found an actvitity that matches
                    ShowActivityStatus(activityStatus);
                    break;
                }
            }
        }

        /// <summary>
        /// ShowActivityStateStatus
        /// </summary>
        /// <param name="activityStatus"></param>
        private void ShowActivityStatus(ActivityStatus activityStatus)
        {
            // A single activity control is reused, and each selection overwrites all of its
            // fields.
            if (activityStatusControl == null)
                activityStatusControl = new ActivityStatusControl();

            activityStatusControl.ActivityLabel = activityStatus.Label;
            activityStatusControl.State = activityStatus.State;
            activityStatusControl.ReturnCode = GetReturnCode(activityStatus.ReturnCode);
            activityStatusControl.Started = activityStatus.Started.ToString();
            activityStatusControl.Finished = activityStatus.Finished.ToString();
            activityStatusControl.Comment = activityStatus.Comment;

            DisplayControl(activityStatusControl);
        }

        private string GetReturnCode(long? returnCode)
        {
            // A null code gives an empty string; otherwise the value is formatted with the
            // invariant culture, so -1 gives "-1".
            string returnCodeString = string.Empty;
            if (returnCode != null)
            {
                returnCodeString = returnCode.Value.ToString(CultureInfo.InvariantCulture);
            }

            return returnCodeString;
        }


        /// <summary>
        /// ShowProcessFlowStatus
        /// </summary>
        private void ShowProcessFlowStatus()
        {
            // DisplayControl ignores null, so if no status row has loaded, the panel is left
            // unchanged.
            DisplayControl(processFlowStatusControl);
        }

        /// <summary>
        /// PopulateTreeViewForProcessFlowDetails
        /// </summary>
        private void PopulateTreeViewForProcessFlowDetails()
        {
            UltraTreeNode rootNode;
            UltraTreeNode executionNode;

            // Tree shape: a root labelled with flowName, containing an execution info node with
            // one child per activity, followed by a definition node.
            rootNode = ultraTree1.Nodes.Add(treeKeyProcessFlowID, flowName);
            executionNode = rootNode.Nodes.Add(treeKeyExecutionInfo, treeLabelExecutionInfo);
            // Selecting the execution info node marks it as the default after every rebuild.
            executionNode.Selected = true;

            // As in CheckActivityNode, no activity nodes are added until activitiesStatus is set.
            if (activitiesStatus != null)
            foreach (ActivityStatus activityStatus in activitiesStatus)
            {
                executionNode.Nodes.Add(activityStatus.ActivityId, activityStatus.Label);
            }

            // Added after the activity nodes so it appears below the execution info branch.
            rootNode.Nodes.Add(treeKeyProcessFlowDefinition, treeLabelProcessFlowDefinition);
        }

        /// <summary>
        /// ShowProcessFlowCanvas
        /// </summary>
        private void ShowProcessFlowCanvas()
        {
            // The canvas is built once per Initialize call and shown again from the cache on later
            // selections.
            if (canvasControl == null)
            {
                try
                {
                    ProcessFlowDefinition processFlowDefinition = GetProcessFlowDefinition();
                    if (processFlowDefinition != null)
                    {
                        // Opens the snapshot with a ViewAccess; a result that is not a
                        // ProcessFlowEditingContext shows nothing and leaves canvasControl null,
                        // so the next selection tries again.
                        ProcessFlowEditingContext context = processFlowOpenHelper.OpenProcessFlow(processFlowDefinition, new ViewAccess()) as ProcessFlowEditingContext;
                        if (context != null)
                        {
                            canvasControl = context.UIContainer.CanvasControl;
                            DisplayCanvasDefinition(canvasControl);
                        }
                    }
                    else
                    {
                        // A null snapshot, including one returned after a fetch error, shows the
                        // purged-flow message in place of the canvas.
                        ShowNotSupported(Resources.InvalidEditorMessage + Environment.NewLine +
                                         Resources.PurgedFlowMessageDetails);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while opening shows the exception message as a label;
                    // canvasControl stays null, so the next selection retries.
                    ShowNotSupported(Resources.InvalidEditorMessage + Environment.NewLine + ex.Message);
                }
            }
            else
            {
                DisplayCanvasDefinition(canvasControl);
            }
        }
        #endregion

        #region Job specific

        /// <summary>
        /// InitializeJobDetails
        /// </summary>
        public void InitializeJobDetails(JobResultCollection jobResults)
        {
            if ((jobResults != null) && (jobResults.Count > 0))
            {
                // As with process flows, only the first row is used, and null or empty results
                // keep the previous values.
                JobResult jobResult = jobResults[0];
                flowName = jobResult.name;
                processState = jobResult.status;

                if (jobStatusControl == null)
                    InitializeJobStatusControl();

                // The job number uses the invariant culture while the counts use the current
                // culture.
                jobStatusControl.JobID = jobResult.num.ToString(CultureInfo.InvariantCulture);
                jobStatusControl.JobName = jobResult.name;
                jobStatusControl.User = jobResult.user;
                jobStatusControl.Started = jobResult.started.ToString(CultureInfo.CurrentCulture);
                jobStatusControl.Ended = GetEndedTime(jobResult.started, jobResult.finished);
                jobStatusControl.Status = jobResult.status;
                // Processed counts succeeded plus failed rows only, so 90 succeeded and 10 failed
                // gives "100" whatever the malformed count is.
                jobStatusControl.Processed = (jobResult.recordsSucceeded +
                                              jobResult.recordsFailed).ToString(CultureInfo.CurrentCulture);
                jobStatusControl.Succeeded = jobResult.recordsSucceeded.ToString(CultureInfo.CurrentCulture);
                jobStatusControl.Failed = jobResult.recordsFailed.ToString(CultureInfo.CurrentCulture);
                jobStatusControl.Malformed = jobResult.recordsMalformed.ToString(CultureInfo.CurrentCulture);
                // Turns bare "\n" line breaks into "\r\n" before the text is shown.
                jobStatusControl.Comment = jobResult.comment.Replace("\n", "\r\n");
                jobStatusControl.NumReports = jobResult.reports.Length.ToString(CultureInfo.CurrentCulture);
                // Stored for AddReportingNodes and CheckReportNode, which key report nodes by
                // descriptor id.
                reportDescriptors = jobResult.reports;
            }
        }

        private DataflowDefinition GetDataflowDefinition()
        {
            // Fetches the job's dataflow snapshot for this execution. Nothing is caught here:
            // ShowJobCanvas catches failures, and CheckReportNode lets them propagate.
            return ServiceFacade.Instance.JobService.GetJobSnapshot(executionID);
        }

        private string GetEndedTime(DateTime? started, DateTime? ended)
        {
            string endedTime = string.Empty;

            // Lifted nullable comparison: the result is false when either value is null, so an
            // unfinished run gives "". An end time not later than the start also gives "", for
            // example a start of 10:00 and an end of 09:00.
            if (ended > started)
            {
                endedTime = ended.ToString();
            }

            return endedTime;
        }

        /// <summary>
        /// Initializes the job status control
        /// </summary>
        private void InitializeJobStatusControl()
        {
            // Created once per control, like the process flow status control, so the four handlers
            // are attached a single time.
            jobStatusControl = new JobStatusControl();

            jobStatusControl.Load += jobStatusControl_Load;
            jobStatusControl.CancelJobButton.Click += CancelJobButton_Click;
            jobStatusControl.PauseJobButton.Click += PauseJobButton_Click;
            jobStatusControl.ResumeJobButton.Click += ResumeJobButton_Click;
        }

        /// <summary>
        /// ShowJobStatus
        /// </summary>
        private void ShowJobStatus()
        {
            // Does nothing if no job row has been loaded yet, because DisplayControl ignores null.
            DisplayControl(jobStatusControl);
        }

        /// <summary>
        /// PopulateTreeViewForJobDetails
        /// </summary>
        private void PopulateTreeViewForJobDetails()
        {
            UltraTreeNode rootNode;
            UltraTreeNode executionNode;

            // Tree shape: a root labelled with the job name, containing execution info, the job
            // definition and, when there are reports, a reports branch.
            rootNode = ultraTree1.Nodes.Add(treeKeyJobName, flowName);
            executionNode = rootNode.Nodes.Add(treeKeyExecutionInfo, treeLabelExecutionInfo);
            executionNode.Selected = true;

            rootNode.Nodes.Add(treeKeyJobDefinition, treeLabelJobDefinition);

            AddReportingNodes(rootNode);
        }

        /// <summary>
        /// Adds reports to the tree
        /// </summary>
        /// <param name="root"></param>
        private void AddReportingNodes(UltraTreeNode root)
        {
            // The reports parent node is added only when there is at least one descriptor.
            if (reportDescriptors != null &&
                reportDescriptors.Length > 0)
            {
                UltraTreeNode reportNode = root.Nodes.Add(treeKeyReport, treeLabelReport);
                foreach (ReportDescriptor reportDescriptor in reportDescriptors)
                {
                    reportNode.Nodes.Add(reportDescriptor.id, reportDescriptor.name);
                }
            }
        }

        /// <summary>
        /// CheckReportNode
        /// </summary>
        /// <param name="key"></param>
        private void CheckReportNode(string key)
        {
            // Fetched on the first selection of any node in job mode, not only on report nodes.
            if (globalReportConfiguration == null)
            {
                 globalReportConfiguration = ServiceFacade.Instance.ReportService.getSystemReportConfiguration();
            }

           if (reportDescriptors != null)
           {
               foreach (ReportDescriptor reportDescriptor in reportDescriptors)
               {
                   // Null descriptors are skipped; the first descriptor whose id matches the key
                   // ordinally is handled, then the loop stops.
                   if ((reportDescriptor != null) && (string.Compare(key, reportDescriptor.id, StringComparison.Ordinal) == 0))
                   {   // we have found the chosen report, retrieve report configuration
                       // and download report
                       DataflowDefinition dataflow = GetDataflowDefinition();
                       // A missing snapshot shows the purged-flow message instead of trying a
                       // download.
                       if (dataflow == null)
                       {
                           ShowNotSupported(Resources.InvalidReportMessage + Environment.NewLine +
                                            Resources.PurgedFlowMessageDetails);
                       }
                       else if ((dataflow.reportConfiguration != null && !dataflow.reportConfiguration.storeSnapshot) ||
                           (dataflow.reportConfiguration == null && !globalReportConfiguration.storeSnapshot))
                       {
                           ShowNotSupported(Resources.InvalidReportMessage);
                       }
                       else
                       {
                           try
                           {
                               // Download and display errors are logged and shown in an error
                               // dialog without disturbing the tree.
                               string file = DownloadReport(reportDescriptor);
                               ShowReportView(file);
                           }
                           catch (Exception ex)
                           {
                               log.Error("Report download error", ex);
                               MessageBox.ShowError(Resources.ReportShowError, ex);
                           }
                        }

                        break;
                   }
               }
           }
        }

        /// <summary>
        /// Downloads a report from the server
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns>local path of downloaded file</returns>
        private string DownloadReport(ReportDescriptor descriptor)
        {
            // Local file name is the report id plus its output format, so id "r42" in format
            // "html" becomes "r42.html" in the reports folder.
            string reportDir = ApplicationPaths.Reports.FullName;
            var reportFile = Path.Combine(reportDir, descriptor.id + "." + descriptor.outputFormat);
            // An existing local file is reused, so each report is downloaded at most once per file
            // name.
            if (!File.Exists(reportFile))
            {
                string url = ServiceFacade.Instance.Connection.GetUrl(string.Format(ReportPathFormat, descriptor.id));
            
                var wc = new WebClient();
                log.DebugFormat("Retrieving report from {0} and saving to temp file {1}", url, reportFile);
                wc.DownloadFile(url, reportFile);
            }
        
            return reportFile;
        }

        /// <summary>
        /// Shows the HTML report
        /// </summary>
        /// <param name="file">path of report file</param>
        private void ShowReportView(string file)
        {
            // A single report viewer is reused for every report.
            if (reportControl == null)
            {
                reportControl = new ReportControl();
            }

            try
            {
                // Navigates the viewer's browser to the local file path; a UriFormatException from
                // that path is logged and shown as an error.
                reportControl.ReportBrowser.Navigate(file);
                DisplayControl(reportControl);
            }
            catch (UriFormatException ex)
            {
                log.Error("Report show error", ex);
                MessageBox.ShowError(Resources.ReportShowError, ex);
            }
        }
        #endregion


        private void ShowNotSupported(string message)
        {
            // A new full-size label replaces whatever the panel showed before.
            UltraLabel label = new UltraLabel
                {
                    Text = message,
                    Dock = DockStyle.Fill
                };
            DisplayControl(label);
        }


        /// <summary>
        /// ShowDefinition for Job Definition
        /// </summary>
        private void ShowJobCanvas()
        {
            // The view is built once per Initialize call and reused on later selections.
            if (_editContextControl == null)
            {
                try
                {
                    DataflowDefinition dataflowDefinition = GetDataflowDefinition();
                    if (dataflowDefinition != null)
                    {
                        // The editing context is kept so that embedded-flow events from this view
                        // can be handled later.
                        _editingContext = dataflowOpenHelper.OpenDataflow(dataflowDefinition, new ViewAccess());

                        if (_editingContext != null)
                        {
                            _editContextControl = _editingContext.UIContainer.EditContextControl;
                            // A flow with an embedded flow shows the whole edit context control;
                            // otherwise only its canvas is shown.
                            var control = _editContextControl.HasEmbeddedFlow
                                ? (_editContextControl as UserControl)
                                : (UserControl)_editContextControl.CanvasControl;

                            DisplayCanvasDefinition(control);
                        }
                    }
                    else
                    {
                        ShowNotSupported(Resources.InvalidEditorMessage + Environment.NewLine +
                                         Resources.PurgedFlowMessageDetails);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including one from the snapshot fetch, shows its message as a
                    // label and leaves the cache null, so the next selection retries.
                    ShowNotSupported(Resources.InvalidEditorMessage + Environment.NewLine + ex.Message);
                }
            }
            else
            {
                // The cached path shows the same control as the first selection.
                DisplayCanvasDefinition(_editContextControl.HasEmbeddedFlow
                    ? (_editContextControl as UserControl)
                    : (UserControl)_editContextControl.CanvasControl);
            }
        }

        private void DisplayCanvasDefinition(UserControl canvasDefinitionControl)
        {
            // Null is ignored. Docking is set after the control is added to the panel.
            if (canvasDefinitionControl != null)
            {
                DisplayControl(canvasDefinitionControl);
                canvasDefinitionControl.Dock = DockStyle.Fill;
            }
        }

        private void DisplayControl(Control rightHandSideControl)
        {
            // The panel holds one control at a time. Null is ignored, leaving the previous control
            // in place.
            if (rightHandSideControl != null)
            {
                // Remembered so the selection handler can dock it to fill.
                control = rightHandSideControl;
                controlPanel.Controls.Clear();
                controlPanel.Controls.Add(control);
            }
        }

        private void InitializeEventSubscriptions()
        {
            // The only subscription is to OpenEmbeddedFlowEvent, handled by
            // OnOpenEmbeddedFlowEvent.
            IEventSubscription[] subscriptions = new IEventSubscription[]
                                                     {
                                                         new EventSubscription(typeof (OpenEmbeddedFlowEvent),
                                                                               OnOpenEmbeddedFlowEvent)
                                                     };

            _eventHelper = new EventHelper(subscriptions);
        }

        
        private void OnOpenEmbeddedFlowEvent(IApplicationEvent applicationevent)
        {
            // Events of any other type are ignored.
            OpenEmbeddedFlowEvent eventDescriptor = applicationevent as OpenEmbeddedFlowEvent;
            if (eventDescriptor == null) { return; }

            Stage stage = eventDescriptor.DataflowNode;
            // Nothing happens until a job definition view has been opened in this control.
            if (_editingContext == null || stage == null || _editContextControl == null) { return; }

            // Only open embedded flow when the event comes from this canvas
            if (eventDescriptor.CanvasId != _editingContext.DataflowController.Canvas.ID)
            {
                return;
            }

            // The parent controller is cached under ParentFlowId before the embedded flow opens,
            // and the result is cached under the stage's Name afterwards.
            _editingContext.CacheController(eventDescriptor.ParentFlowId);
            dataflowOpenHelper.OpenEmbeddedFlow(_editingContext, eventDescriptor.DataflowNode);
            _editingContext.CacheController(eventDescriptor.DataflowNode.Name);
        }

        #region Error Handling
        private void ShowException(Exception ex, string message, string title)
        {
            // A warning with the given message is shown only when the inner exception qualifies;
            // no inner exception, or any other inner message, shows the general error with the
            // full exception.
            if ((ex.InnerException != null) && NormalException(ex.InnerException))
            {
                MessageBox.Show(message, title, MessageButtons.OK, MessageIcon.Warning);
            }
            else
            {   // bad fault
                MessageBox.ShowError(Resources.CommandFailedString, ex);
            }
        }

        /// <summary>
        /// Check for system exceptions such as illegal argument and illegal state.
        /// Typically this means a user has attempted to stop a process flow that is
        /// not in a proper state to be stopped. In this case, we need a friendlier
        /// than usual message. Other type of exceptions need to be caught somewhere else,
        /// possibly in higher levels.
        /// </summary>
        /// <param name="e">The exception we are verifying</param>
        /// <returns>True if the exception is ok to be handled with a friendly message. 
        /// False, if other measures must be used to handle the exception</returns>
        private bool NormalException(Exception e)
        {
            bool result = false;

            // A null exception never qualifies.
            if (e == null)
                return result;

            // A case-sensitive substring search of the message: any message containing either name
            // qualifies, wherever it appears.
            if ((e.Message.IndexOf("IllegalArgumentException", StringComparison.Ordinal) > -1) ||
                (e.Message.IndexOf("IllegalStateException", StringComparison.Ordinal) > -1))
            {
                result = true;
            }

            return result;
        }
        #endregion
    }
}
