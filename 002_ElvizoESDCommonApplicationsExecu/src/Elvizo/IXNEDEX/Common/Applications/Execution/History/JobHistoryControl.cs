/*
 * Shows a history of job executions in a grid and lets the user filter, page, sort, export, open
 * details and pause, resume, cancel or delete jobs. LoadData stores an ExecutionHistoryModel and
 * calls LoadJobData. LoadJobData builds a WebServiceQuery from the filter control, the grid's sort
 * indicators and the strategy's join, and fetches either every match or one page plus a total. It
 * then runs the strategy's PostQueryFilter, caches each job's resource bundle descriptors and
 * reloads the JobData table bound to the grid. The pager handlers share the _start and _count
 * offsets with LoadJobData. A timer and every action handler call RefreshGrid, which reloads the
 * grid and restarts the timer. The injected IJobHistoryStrategy decides which buttons show,
 * whether the grid has a resource-bundle child band, whether auto-refresh runs, and which base
 * filter and join are used.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Documents.Excel;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Elvizo.ESD.CM;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Utilities;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.Common.Applications.Execution.Details;
using Elvizo.ESD.Common.Applications.Execution.Properties;
using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using System.Drawing.Printing;
using MessageBox = Elvizo.ESD.CM.MessageBox;
using Resources = Elvizo.ESD.Common.Applications.Execution.Properties.Resources;


namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// A user control whose behaviour is shaped by the strategy given at construction. The model
    /// must be supplied through LoadData before any query or job action can run.
    /// </summary>
    public class JobHistoryControl : UserControl
    {
        /// <summary>
        /// One shared logger for all instances, used when a refresh or a delete fails.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(JobHistoryControl));

        // constants
        private const string FilterTemplate = "{0} {1} :value";
        /// <summary>
        /// Query text for the "between" operator; {0} becomes a query field expression such as
        /// "this.started", and the named parameters are bound from the MapEntry array built in
        /// GetVariables.
        /// </summary>
        private const string FilterIsBetweenTemplate = "{0} >= :value and {0} <= :value2";
        /// <summary>
        /// Job status strings compared with the Status column: EnableJobControlsForActiveRow uses
        /// them to choose which actions are enabled, and DeleteJobInstance uses them to decide
        /// which rows may be deleted.
        /// </summary>
        private const string PAUSED = "paused";
        private const string CANCELLED = "cancelled";
        private const string FAILED = "failed";
        private const string SUCCEEDED = "succeeded";
        /// <summary>
        /// A separate status value, distinct from "succeeded" only by its trailing asterisks; every
        /// place that checks for a finished job lists both values.
        /// </summary>
        private const string SUCCEEDED_WITH_COMMENTS = "succeeded**";
        private const string REPORTING = "reporting";
        /// <summary>
        /// Keys of the context-menu tools; CreatePopupButton uses them as ButtonTool keys, and both
        /// toolbarsManager_ToolClick and EnableJobControls find the tools by them.
        /// </summary>
        private const string DELETE = "Delete";
        private const string PAUSE = "Pause";
        private const string CANCEL = "Cancel";
        private const string RESUME = "Resume";
        /// <summary>
        /// Report-column icons chosen by SetImage from the report count: one report, several
        /// reports, or none.
        /// </summary>
        private const string ICON_REPORT = "document.png";
        private const string ICON_REPORTS = "documents.png";
        private const string ICON_REPORTNONE = "blank.png";
        private const string ICON_PAUSE = "media_pause.png";
        private const string ICON_STOP = "media_stop.png";
        private const string ICON_RESUME = "media_step_forward.png";
        private const string ICON_DELETE = "delete.png";
        /// <summary>
        /// Settings key for the refresh timer interval in milliseconds; LoadData falls back to
        /// 30000 when the setting is absent.
        /// </summary>
        private const string ExecutionTimeoutString = @"EXECUTION_TIMEOUT";
        /// <summary>
        /// Turns a column name into a query field expression, for example "Name" into "this.name"
        /// once the name is lowercased; GetDatabaseField strips the "this." prefix again for sort
        /// orders.
        /// </summary>
        private const string COLUMN_FORMAT = "this.{0}";

        // user controls
        private FilterControl filterControl;
        /// <summary>
        /// Created once in the constructor; its JobTable is the grid's data source and is refilled
        /// on every load.
        /// </summary>
        private readonly JobData dataSource;
        /// <summary>
        /// Set only by LoadData, and may be null until then. The action handlers, the timer tick
        /// and EnableJobControls all call into it, so LoadData must run before any of them.
        /// </summary>
        private ExecutionHistoryModel executionHistoryModel;
        /// <summary>
        /// Supplied from outside through the property; ShowDetails calls Show on it with the active
        /// job id.
        /// </summary>
        private ExecutionDetails executionDetails;
        /// <summary>
        /// Both the toolbars manager and the context menu stay null unless the strategy allows at
        /// least one of cancel, delete, pause or resume; EnableJobControls checks contextMenu
        /// before touching it.
        /// </summary>
        private UltraToolbarsManager toolbarsManager;
        private PopupMenuTool contextMenu;
        /// <summary>
        /// Maps grid column keys to the query expressions the server understands. It is built once
        /// after the grid is bound and read by ConvertColumnName.
        /// </summary>
        private StringDictionary columnConvertDictionary;

        private IJobHistoryStrategy jobHistoryStrategy;
        /// <summary>
        /// Last mouse-down position in grid coordinates. DoubleClick event args carry no position,
        /// so jobGrid_DoubleClick hit-tests this point instead.
        /// </summary>
        private Point mousePoint = new Point(0, 0);
        /// <summary>
        /// Holds either a grid column key (set by GetTodayFilter and GetNameFilter) or a query
        /// expression (set by GetCurrentFilter). PopulateColumnComboEditor compares it with column
        /// keys, ignoring case, to preselect the filter column.
        /// </summary>
        private string ColumnNameFilter = "";
        /// <summary>
        /// Recomputed on every four-flag EnableJobControls call from the model, using the name of
        /// the active (or first) job; jobGrid_KeyDown reads the last computed value.
        /// </summary>
        private bool HasDeletePermission;
        /// <summary>
        /// Zero-based offset of the first row of the current page, passed to GetJobsByPage; _count
        /// is the total from the last GetTotal call and bounds the next-page and last-page
        /// handlers.
        /// </summary>
        private long _start;
        private long _count;
        /// <summary>
        /// Job id to the resource bundle descriptors returned by the last load;
        /// GetSelectedJobResults reads it to fill SelectedJobs.
        /// </summary>
        private readonly Dictionary<string, ResourceBundleDescriptor[]> bundleDescriptorMap = new Dictionary<string, ResourceBundleDescriptor[]>();
        /// <summary>
        /// Declared readonly with a default of true, then overwritten in the constructor from the
        /// strategy's AutoRefresh and AllowDelete.
        /// </summary>
        private readonly bool runTimer = true;
        private readonly bool allowDelete = true;

        public ExecutionDetails ExecutionDetails
        {
            get { return executionDetails; }
            set { executionDetails = value; }
        }

        public IJobHistoryStrategy JobHistoryStrategy
        {
            get { return jobHistoryStrategy; }
            set { jobHistoryStrategy = value; }
        }

        /// <summary>
        /// Builds a new collection from the current grid selection on every read, so repeated reads
        /// are not cached.
        /// </summary>
        public JobResultCollection SelectedJobs
        {
            get { return GetSelectedJobResults(); }
        }

        /// <summary>
        /// Uses DefaultJobHistoryStrategy when no strategy is given.
        /// </summary>
        public JobHistoryControl() : this(new DefaultJobHistoryStrategy())
        {
            
        }

        /// <summary>
        /// Order matters: InitializeComponent must create the panels, buttons and grid before
        /// AddFilterControl and CreatePopUp use them, and the strategy must be stored before
        /// CreatePopUp reads its Allow flags.
        /// </summary>
        public JobHistoryControl(IJobHistoryStrategy strategy)
        {
            InitializeComponent();

            jobHistoryStrategy = strategy;
            AddFilterControl();
            CreatePopUp();

            dataSource = new JobData();

            // A flat strategy turns resource bundles off in the data source, so only the job band
            // is bound; a hierarchical one keeps them and shows the column-chooser button in the
            // row-selector header.
            if (!jobHistoryStrategy.Hierachical)
            {
                dataSource.UseResourceBundles = false;
            }
            else
            {
                jobGrid.DisplayLayout.Override.RowSelectorHeaderStyle = RowSelectorHeaderStyle.ColumnChooserButton;
            }
            // Binding happens only after dataSource and the strategy are set, because the grid's
            // layout handler reads both.
            jobGrid.DataSource = dataSource.JobTable;

            // Built after binding; it reads only column names from the typed table.
            InitializeColumnConvertDictionary();

            detailButton.Visible = strategy.AllowDetail;
            deleteButton.Visible = strategy.AllowDelete;
            pauseButton.Visible = strategy.AllowPause;
            resumeButton.Visible = strategy.AllowResume;
            cancelButton.Visible = strategy.AllowCancel;
            // These readonly fields can only be set here, so changing the strategy later through
            // the property does not change auto-refresh or Delete-key handling.
            runTimer = strategy.AutoRefresh;
            allowDelete = strategy.AllowDelete;

            // The timer stays stopped until OnActive runs from the Load event, so no refresh fires
            // before the control is shown.
            if (refreshTimer.Enabled)
            {
                refreshTimer.Stop();
            }

            // The customizer comes from a static property, so these captions and tooltips apply to
            // the grid's shared resources, not just to this instance.
            Infragistics.Shared.ResourceCustomizer x = Infragistics.Win.UltraWinGrid.Resources.Customizer;
            x.SetCustomizedString("GroupByBoxDefaultPrompt", Resources.GroupByBoxDefaultPrompt);
            x.SetCustomizedString("ColumnChooserButtonToolTip", Resources.FieldChooserTooltip);
            x.SetCustomizedString("ColumnChooserDialogCaption", Resources.FieldChooserCaption);

            // A refresh request reloads the data with the current filter; a page update only
            // recomputes _start, and the reload comes from the refresh request.
            navigationControlJobs.RefreshEvent += new EventHandler(NavigationControlJobs_RefreshEvent);
            this.navigationControlJobs.PageUpdateEvent += this.NavigationControlJobs_PageUpdateEvent;
        }

        /// <summary>
        /// Turns the navigator's one-based page into a row offset. For example, 25 items per page
        /// on page 3 gives _start = 25 * 2 = 50. A page of 0 is treated as page 1, so the offset
        /// never goes negative.
        /// </summary>
        private void NavigationControlJobs_PageUpdateEvent(object sender, EventArgs e)
        {
            int itemPerpage;
            int activePage;

            itemPerpage = this.navigationControlJobs.ItemsPerPage;
            activePage = this.navigationControlJobs.ActivePage;
            if (activePage == 0)
            {
                activePage = 1;
            }
            _start = itemPerpage * (activePage - 1);
        }

        /// <summary>
        /// Reloads through the one-argument LoadData, which keeps the current filter.
        /// </summary>
        private void RefreshAll()
        {
            LoadData(executionHistoryModel);
        }

        private void NavigationControlJobs_RefreshEvent(object sender, EventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Steps back one page and clamps at zero. For example, _start 10 with 25 per page gives
        /// -15, which becomes 0.
        /// </summary>
        private void NavigationControlJobs_PagePreviousEvent(object sender, EventArgs e)
        {
            long start = _start - navigationControlJobs.ItemsPerPage;
            _start = start > 0 ? start : 0;
        }

        /// <summary>
        /// Steps forward only while the new offset is still inside the total. For example, with
        /// _count 60 and 25 per page, _start 50 would become 75, which is not below 60, so it stays
        /// 50.
        /// </summary>
        private void NavigationControlJobs_PageNextEvent(object sender, EventArgs e)
        {
            long start = _start + navigationControlJobs.ItemsPerPage;

            if (start < _count)
            {
                _start = start;
            }
        }

        /// <summary>
        /// Jumps to the offset of the last page. For example, _count 60 and 25 per page gives (59 /
        /// 25) * 25 = 50, and _count 50 gives (49 / 25) * 25 = 25, so an exact multiple does not
        /// produce an empty page. An empty total resets to 0.
        /// </summary>
        private void NavigationControlJobs_PageLastEvent(object sender, EventArgs e)
        {
            if (_count <= 0)
            {
                _start = 0;
                return;
            }

            long ret = navigationControlJobs.ItemsPerPage;
            long page = (_count - 1) / ret;
            _start = page * ret;
        }

        private void NavigationControlJobs_PageFirstEvent(object sender, EventArgs e)
        {
            _start = 0;
        }

        /// <summary>
        /// With a null model nothing is loaded, but the timer interval is still read from settings
        /// on every call.
        /// </summary>
        public void LoadData(ExecutionHistoryModel executionModel, bool preserveFilter)
        {
            executionHistoryModel = executionModel;

            if (executionHistoryModel != null)
            {
                LoadJobData(preserveFilter);
            }

            refreshTimer.Interval = Settings.LoadIntSetting(ExecutionTimeoutString, 30000);
        }

        /// <summary>
        /// Defaults to keeping the filter the user has entered.
        /// </summary>
        public void LoadData(ExecutionHistoryModel executionModel)
        {
            LoadData(executionModel, true);
        }

        /// <summary>
        /// Stops automatic refresh; only OnActive or a later RefreshGrid starts it again.
        /// </summary>
        public void ShutDown()
        {
            if (refreshTimer.Enabled)
            {
                refreshTimer.Stop();
            }
        }

        /// <summary>
        /// Starts the timer only when the strategy asked for auto-refresh and it is not already
        /// running.
        /// </summary>
        public void OnActive()
        {
            if (!refreshTimer.Enabled && runTimer)
            {
                refreshTimer.Start();
            }
        }

        private void detailButton_Click(object sender, EventArgs e)
        {
            ShowDetails();
        }

        /// <summary>
        /// Acts on the active row's id and name, or the first row's when none is active (see
        /// GetColumnValue). The grid is refreshed in finally so the shown status is updated even
        /// when the call fails, and the cursor is restored after the reload.
        /// </summary>
        private void pauseButton_Click(object sender, EventArgs e)
        {
            Cursor oldDefaultCursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                executionHistoryModel.JobExecutionPause(GetSelectJobID(), GetSelectJobName());
            }
            catch (Exception ex)
            {
                ShowException(ex, Resources.CannotPauseJobString, Resources.ExecutionHistoryString);
            }
            finally
            {
                RefreshGrid(true);
                this.Cursor = oldDefaultCursor;
            }
        }

        /// <summary>
        /// Same pattern as pause: resume the active job, report a failure, then always refresh the
        /// grid and restore the cursor.
        /// </summary>
        private void resumeButton_Click(object sender, EventArgs e)
        {
            Cursor oldDefaultCursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                executionHistoryModel.JobExecutionResume(GetSelectJobID(), GetSelectJobName());
            }
            catch (Exception ex)
            {
                ShowException(ex, Resources.CannotResumeJobString, Resources.ExecutionHistoryString);
            }
            finally
            {
                RefreshGrid(true);
                this.Cursor = oldDefaultCursor;
            }
        }

        /// <summary>
        /// Same pattern as pause, but it stops the job through JobExecutionStop.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Cursor oldDefaultCursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                executionHistoryModel.JobExecutionStop(GetSelectJobID(), GetSelectJobName());
            }
            catch (Exception ex)
            {
                ShowException(ex, Resources.CannotCancelJobString, Resources.ExecutionHistoryString);
            }
            finally
            {
                RefreshGrid(true);
                this.Cursor = oldDefaultCursor;
            }
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteJobInstance();
        }

        /// <summary>
        /// Opens details only when the last mouse-down point lies on a row selector, a cell, a
        /// row's cell area or a cell's text. The check compares UI element type names as strings,
        /// so double-clicks on headers, scrollbars or the group-by box are ignored.
        /// </summary>
        private void jobGrid_DoubleClick(object sender, EventArgs e)
        {
            string eventString = jobGrid.DisplayLayout.UIElement.ElementFromPoint(mousePoint).ToString();
            bool b2 = ((eventString == "Infragistics.Win.UltraWinGrid.RowSelectorUIElement" || eventString == "Infragistics.Win.UltraWinGrid.CellUIElement")
                || (eventString == "Infragistics.Win.UltraWinGrid.RowCellAreaUIElement" || eventString == "Infragistics.Win.EditorWithTextDisplayTextUIElement"));
            if (b2)
            {
                if (jobGrid.Selected != null)
                {
                    ShowDetails();
                }
            }
        }

        /// <summary>
        /// Records the point for the double-click hit test. A right click also makes the row under
        /// the cursor the active row, so the context-menu actions act on that row rather than on
        /// the one that was active before.
        /// </summary>
        private void jobGrid_MouseDown(object sender, MouseEventArgs e)
        {
            mousePoint.X = e.X;
            mousePoint.Y = e.Y;

            if (e.Button == MouseButtons.Right)
            {
                UIElement ui = jobGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
                UltraGridRow row = ui.GetContext(typeof(UltraGridRow)) as UltraGridRow;
                if (row != null)
                {
                    jobGrid.ActiveRow = row;
                }
            }
        }

        /// <summary>
        /// The Delete key follows both the strategy and the permission cached by the last
        /// EnableJobControls call, matching the state of the delete button.
        /// </summary>
        private void jobGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && allowDelete && HasDeletePermission)
            {
                DeleteJobInstance();
            }
        }

        /// <summary>
        /// Band 0 holds jobs. In hierarchical mode band 1 holds the resource bundles, and the
        /// report-count column is hidden because the bundles appear as child rows instead.
        /// </summary>
        private void jobGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            InitializeColumnLayouts(e.Layout.Bands[0]);
            InitializeSortOrder(e.Layout.Bands[0]);
            if (this.jobHistoryStrategy.Hierachical)
            {
                InitializeResourceBundleColumnLayout(e.Layout.Bands[1]);
                e.Layout.Bands[0].Columns[dataSource.JobTable.ReportColumn.ColumnName].Hidden = true;
            }
        }

        /// <summary>
        /// Runs for each row the grid creates or refreshes; only the report column's cell gets an
        /// icon.
        /// </summary>
        private void jobGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            string columnName = dataSource.JobTable.ReportColumn.ColumnName;
            foreach (UltraGridCell cell in e.Row.Cells)
            {
                SetImage(cell, columnName);
            }
        }

        /// <summary>
        /// The report cell holds an int count (the unboxing cast requires exactly that type). A
        /// count of 1 shows the single-document icon, anything above 1 the multi-document icon, and
        /// 0 or less a blank image.
        /// </summary>
        private void SetImage(UltraGridCell aCell, string columnName)
        {
            if (aCell.Column.Key.CompareTo(columnName) == 0)
            {
                if ((int)aCell.Value == 1)
                {
                    aCell.Appearance.Image = ImageManager.GetImage(ICON_REPORT);
                }
                else if ((int)aCell.Value > 1)
                {
                    aCell.Appearance.Image = ImageManager.GetImage(ICON_REPORTS);
                }
                else
                {
                    aCell.Appearance.Image = ImageManager.GetImage(ICON_REPORTNONE);
                }
            }
        }

        /// <summary>
        /// Delete goes straight to DeleteJobInstance; the other menu items reuse the button
        /// handlers, so menu and buttons behave the same.
        /// </summary>
        private void toolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            string key = (e.Tool).Key;
            if (key == DELETE)
            {
                DeleteJobInstance();
            }
            else if (key == PAUSE)
            {
                this.pauseButton_Click(this, new System.EventArgs());
            }
            else if (key == CANCEL)
            {
                this.cancelButton_Click(this, new System.EventArgs());
            }
            else if (key == RESUME)
            {
                this.resumeButton_Click(this, new System.EventArgs());
            }
        }

        private void jobGrid_AfterRowActivate(object sender, EventArgs e)
        {
            EnableJobControlsForActiveRow();
        }

        /// <summary>
        /// No selection disables everything. One row enables actions by its status. Several rows
        /// allow only delete, and EnableJobControls still requires the delete permission.
        /// </summary>
        private void jobGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (jobGrid.Selected.Rows.Count == 0)
            {
                detailButton.Enabled = false;
                EnableJobControls(false, false, false, false);
            }
            else if (jobGrid.Selected.Rows.Count == 1)
            {
                detailButton.Enabled = true;
                EnableJobControlsForActiveRow();
            }
            else
            {
                detailButton.Enabled = false;
                EnableJobControls(false, false, false, true); // if they selected more than one row then only allow delete
            }
        }

        /// <summary>
        /// Tests the control's own Visible, not the grid's, and only ever stops the timer; it is
        /// restarted by OnActive or by the next RefreshGrid.
        /// </summary>
        private void jobGrid_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                refreshTimer.Stop();
            }
        }

        /// <summary>
        /// Refreshes only while the model reports auto-refresh on and the jobs tab selected.
        /// RefreshGrid stops and restarts the timer around the reload.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            if (executionHistoryModel.IsAutoRefreshEnabled && executionHistoryModel.IsJobTabSelected)
            {
                RefreshGrid(true);
            }
        }

        private void JobHistoryControl_Load(object sender, EventArgs e)
        {
            OnActive();
        }

        /// <summary>
        /// Reuses an existing filter control and clears the panel first, so repeated calls never
        /// add a second copy.
        /// </summary>
        private void AddFilterControl()
        {
            if(filterControl == null)
            {
                filterControl = new FilterControl();
            }

            filterControl.filterDescription = Resources.FilterJobDescriptionString;
            filterPanel.Controls.Clear();
            filterPanel.Controls.Add(filterControl);
            filterControl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Export depends only on whether rows exist. With an active row the buttons follow its
        /// status; otherwise every action, the detail button and the grid itself follow the single
        /// flag. LoadJobData passes whether the last load returned any jobs.
        /// </summary>
        private void EnableJobControls(bool enable)
        {
            exportButton.Enabled = (jobGrid.Rows.Count > 0);

            if (this.jobGrid.ActiveRow != null)
            {
                this.EnableJobControlsForActiveRow();
            }
            else
            {
                this.EnableJobControls(enable, enable, enable, enable);
                detailButton.Enabled = enable;
                jobGrid.Enabled = enable;
            }
        }

        /// <summary>
        /// Delete is enabled only when both the caller's flag and the model's permission for the
        /// active (or first) job name allow it; the same four states are copied onto the matching
        /// context-menu tools.
        /// </summary>
        private void EnableJobControls(bool isPauseEnable, bool isResumeEnable, bool isCancelEnable, bool isDeleteEnable)
        {
            pauseButton.Enabled = isPauseEnable;
            resumeButton.Enabled = isResumeEnable;
            HasDeletePermission = executionHistoryModel.HasDeletePermission(GetSelectJobName());
            deleteButton.Enabled = isDeleteEnable && HasDeletePermission;
            cancelButton.Enabled = isCancelEnable;

            if (contextMenu != null)
            {
                contextMenu.Tools[PAUSE].SharedProps.Enabled = isPauseEnable;
                contextMenu.Tools[RESUME].SharedProps.Enabled = isResumeEnable;
                contextMenu.Tools[DELETE].SharedProps.Enabled = isDeleteEnable && HasDeletePermission;
                contextMenu.Tools[CANCEL].SharedProps.Enabled = isCancelEnable;
            }
        }

        /// <summary>
        /// Only flat mode reacts to row activation; in hierarchical mode the button states are left
        /// as they were. A ListIndex of -1 means the grid row has no underlying data row, so it is
        /// treated as no selection.
        /// </summary>
        private void EnableJobControlsForActiveRow()
        {
            if (!jobHistoryStrategy.Hierachical)
            {
                UltraGridRow activeRow = jobGrid.ActiveRow;

                exportButton.Enabled = (jobGrid.Rows.Count > 0);

                if (activeRow != null && activeRow.ListIndex != -1)
                {
                    detailButton.Enabled = true;

                    // Finished jobs allow only delete, reporting jobs allow nothing, paused jobs
                    // allow only resume, and any other status is treated as running and allows
                    // pause and cancel.
                    switch (dataSource.JobTable[activeRow.ListIndex].Status)
                    {
                        case SUCCEEDED:
                        case SUCCEEDED_WITH_COMMENTS:
                        case FAILED:
                        case CANCELLED:
                            EnableJobControls(false, false, false, true);
                            break;
                        case REPORTING:
                            EnableJobControls(false, false, false, false);
                            break;
                        case PAUSED:
                            EnableJobControls(false, true, false, false);
                            break;
                        default:
                            EnableJobControls(true, false, true, false);
                            break;
                    }
                }
                else
                {
                    EnableJobControls(false, false, false, false);
                    detailButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Rebuilt from scratch on each load. If a job id repeats, the first result's bundles are
        /// kept and later ones are ignored.
        /// </summary>
        private void BuildResourceBundleDescriptorMap(JobResultCollection jobResults)
        {
            bundleDescriptorMap.Clear();
            
            foreach (JobResult result in jobResults)
            {
                if (!bundleDescriptorMap.ContainsKey(result.id))
                {
                    bundleDescriptorMap.Add(result.id, result.resourceBundles);
                }
            }
        }

        /// <summary>
        /// With a base join the whole result set is fetched in one call and the pager is hidden,
        /// and this method never shows it again. Otherwise the total is fetched first so the pager
        /// can size itself, then one page starting at _start and holding at most ItemsPerPage rows.
        /// </summary>
        private void LoadJobData(bool preserveFilter)
        {
            long limit = navigationControlJobs.ItemsPerPage;
            WebServiceQuery param = CreateWebServiceQuery(preserveFilter);
            JobResultCollection result = null;

            if (!String.IsNullOrEmpty(param.join))
            {
                result = executionHistoryModel.GetJobResults(param);
                if (navigationControlJobs.Visible)
                {
                    navigationControlJobs.Visible = false;
                }
            }
            else
            {
                _count = executionHistoryModel.GetTotal(param);
                // The long total is cast to int for the navigator.
                navigationControlJobs.TotalItems = (int)_count;
                result = executionHistoryModel.GetJobsByPage(param, _start, limit);
            }

            // The strategy may filter the rows after the server query; everything below, including
            // the empty check, works on the filtered collection.
            result = jobHistoryStrategy.PostQueryFilter(result);

            BuildResourceBundleDescriptorMap(result); 

            dataSource.Load(result);
            EnableJobControls(result.Count > 0);

            PopulateColumnComboEditor();

            // For default sort order, re-sort
            RefreshSort();
        }

        /// <summary>
        /// preserveFilter picks the filter built from the controls; otherwise the strategy's
        /// default filter is used. The variables and sort orders come from the current controls
        /// either way.
        /// </summary>
        private WebServiceQuery CreateWebServiceQuery(bool preserveFilter)
        {
            string filter = (preserveFilter ? GetCurrentFilter() : GetDefaultFilter());
            MapEntry[] variables = GetVariables();
            ESDSortOrder[] orders = GetOrders();
            WebServiceQuery param = new WebServiceQuery
            {
                filter = filter,
                variables = variables,
                ordering = orders
            };
            string baseJoin = jobHistoryStrategy.BaseJoin;
            // A join made only of whitespace counts as no join, so that case keeps paging.
            if (!string.IsNullOrEmpty(baseJoin) && baseJoin.Trim() != string.Empty)
            {
                param.join = baseJoin;
            }
            return param;
        }

        /// <summary>
        /// Sends every column of band 0 that shows a sort arrow, in column-collection order rather
        /// than the order the user clicked them. The Comment column's indicator is Disabled, so it
        /// is never sent. Returns null when the band has no columns.
        /// </summary>
        private ESDSortOrder[] GetOrders()
        {
            ColumnsCollection columns = jobGrid.DisplayLayout.Bands[0].Columns;
            if (columns == null || columns.Count == 0)
            {
                return null;
            }
            List<ESDSortOrder> orders = new List<ESDSortOrder>();
            foreach (UltraGridColumn sortedColumn in columns)
            {
                if (sortedColumn.SortIndicator != SortIndicator.None && sortedColumn.SortIndicator != SortIndicator.Disabled)
                {
                    bool isAscending = (sortedColumn.SortIndicator == SortIndicator.Ascending);
                    string field = GetDatabaseField(sortedColumn);
                    ESDSortOrder order = new ESDSortOrder
                    {
                        field = field,
                        ascending = isAscending
                    };
                    orders.Add(order);
                }
            }
            return orders.ToArray();
        }

        /// <summary>
        /// Goes from header caption to query expression to a bare field name. For example,
        /// "this.recordsProcessed" becomes "recordsProcessed". "size(this.reports)" loses "this."
        /// to become "size(reports)", then its last character is dropped to give "size(reports",
        /// and the first five characters are removed to leave "reports".
        /// </summary>
        private string GetDatabaseField(UltraGridColumn sortedColumn)
        {
            string key = ConvertColumnName(sortedColumn.Header.Caption); // front-end key is our displayed column names ie - ID, Report, Comment, Num, etc!
            key = key.Replace("this.", "");
            if (key.StartsWith("size("))
            {
                key = key.Substring(0, key.Length-1).Remove(0, 5);
            }
            return key;
        }


        /// <summary>
        /// Re-applies the grid's own sort to the freshly loaded rows, so the page shows in the sort
        /// order the user chose.
        /// </summary>
        private void RefreshSort()
        {
            jobGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(false);
        }

        /// <summary>
        /// The timer is stopped during the reload so a tick cannot start a second load. The flag is
        /// passed to LoadJobData as preserveFilter. On failure the error is logged and shown, the
        /// cursor is reset to Default, and the timer stays stopped.
        /// </summary>
        private void RefreshGrid(bool preserveSelection)
        {
            try
            {
                refreshTimer.Stop();
                Cursor defaultCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                LoadJobData(preserveSelection);
                this.Cursor = defaultCursor;
                if (runTimer)
                {
                    refreshTimer.Start();
                }
            }
            catch (Exception ex)
            {
                log.Error("Refresh grid error", ex);
                MessageBox.ShowError(ex.Message, ex);
                this.Cursor = Cursors.Default;
                refreshTimer.Stop();
            }
        }

        /// <summary>
        /// The menu exists only if at least one action is allowed. Each allowed action gets a menu
        /// item captioned with its button's text, and the menu is attached to the grid as its
        /// right-click menu.
        /// </summary>
        private void CreatePopUp()
        {
            if (jobHistoryStrategy.AllowCancel || jobHistoryStrategy.AllowDelete || jobHistoryStrategy.AllowPause || jobHistoryStrategy.AllowResume)
            {
                toolbarsManager = new UltraToolbarsManager();
                contextMenu = new PopupMenuTool("contextMenu");
                toolbarsManager.ToolClick += new ToolClickEventHandler(toolbarsManager_ToolClick);
                toolbarsManager.Tools.Add(contextMenu);

                if (jobHistoryStrategy.AllowCancel)
                {
                    CreatePopupButton(CANCEL, cancelButton.Text, ICON_STOP);
                }

                if (jobHistoryStrategy.AllowDelete)
                {
                    CreatePopupButton(DELETE, deleteButton.Text, ICON_DELETE);
                }

                if (jobHistoryStrategy.AllowPause)
                {
                    CreatePopupButton(PAUSE, pauseButton.Text, ICON_PAUSE);
                }

                if (jobHistoryStrategy.AllowResume)
                {
                    CreatePopupButton(RESUME, resumeButton.Text, ICON_RESUME);
                }

                toolbarsManager.SetContextMenuUltra(jobGrid, "contextMenu");
            }
        }

        /// <summary>
        /// The tool is registered with the manager before it is added to the popup menu, as the
        /// toolbars manager requires for tools placed on its menus.
        /// </summary>
        private void CreatePopupButton(string key, string caption, string iconName)
        {
            var button = new ButtonTool(key);
            toolbarsManager.Tools.Add(button);
            contextMenu.Tools.Add(button);
            button.SharedProps.Caption = caption;
            button.SharedProps.AppearancesSmall.Appearance.Image = ImageManager.GetImage(iconName);
        }

        /// <summary>
        /// Hides the bundle and parent-job id columns of the child band and widens Source and Type
        /// to 150 pixels.
        /// </summary>
        private void InitializeResourceBundleColumnLayout(UltraGridBand tBand)
        {
            JobDataSet.ResourceBundlesDataTable tTable = dataSource.JobDataSet.ResourceBundles;

            tBand.Columns[tTable.IDColumn.ColumnName].Hidden = true;
            tBand.Columns[tTable.JobIDColumn.ColumnName].Hidden = true;

            this.InitializeColumnWidth(tBand, tTable.SourceColumn.ColumnName, 150);
            this.InitializeColumnWidth(tBand, tTable.TypeColumn.ColumnName, 150);
        }

        /// <summary>
        /// The Num column is headed with the ID column's name, while the real ID column is hidden
        /// and kept out of the column chooser. Dates use the current culture's short date plus long
        /// time, for example "M/d/yyyy h:mm:ss tt" under en-US, and cannot be edited.
        /// </summary>
        private void InitializeColumnLayouts(UltraGridBand tBand)
        {
            JobDataSet.JobDataTable tTable = dataSource.JobTable;

            tBand.Columns[dataSource.JobTable.NumColumn.ColumnName].Header.Caption = dataSource.JobTable.IDColumn.ColumnName;

            tBand.Columns[dataSource.JobTable.IDColumn.ColumnName].Hidden = true;
            tBand.Columns[dataSource.JobTable.IDColumn.ColumnName].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;

            this.InitializeColumnWidth(tBand, tTable.NumColumn.ColumnName, 40);
            this.InitializeColumnWidth(tBand, tTable.ReportColumn.ColumnName, 50);
            this.InitializeColumnWidth(tBand, tTable.UserColumn.ColumnName, 40);
            this.InitializeColumnWidth(tBand, tTable.StatusColumn.ColumnName, 70);
            string format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            this.InitializeColumnFormat(tBand, tTable.StartedColumn.ColumnName, format, true);
            this.InitializeColumnFormat(tBand, tTable.FinishedColumn.ColumnName, format, true);
        }

        /// <summary>
        /// The second argument of SortedColumns.Add marks the sort as descending, so the newest
        /// started jobs come first. Disabling the Comment column's indicator also keeps it out of
        /// GetOrders.
        /// </summary>
        private void InitializeSortOrder(UltraGridBand tBand)
        {
            JobDataSet.JobDataTable tTable = dataSource.JobTable;
            tBand.SortedColumns.Add(tBand.Columns[tTable.StartedColumn.ColumnName], true);

            // To exclude "Comments" column from the Sort Columns.
            tBand.Columns[tTable.CommentColumn.ColumnName].SortIndicator = SortIndicator.Disabled;
        }

        /// <summary>
        /// Read-only columns get NoEdit activation, so their cells can be selected but not edited.
        /// </summary>
        private void InitializeColumnFormat(UltraGridBand tBand, string columnKey, string format, bool isReadOnly)
        {
            UltraGridColumn tColumn = tBand.Columns[columnKey];
            tColumn.Format = format;
            if (isReadOnly)
            {
                tColumn.CellActivation = Activation.NoEdit;
            }
        }

        /// <summary>
        /// A width of zero or less leaves the grid's default width.
        /// </summary>
        private void InitializeColumnWidth(UltraGridBand tBand, string columnKey, int width)
        {
            UltraGridColumn tColumn = tBand.Columns[columnKey];
            if (width > 0)
            {
                tColumn.Width = width;
            }
        }

        #region column converts

        /// <summary>
        /// Keys are grid column names and values are query expressions, mostly "this." plus the
        /// lowercased name. Finished, the record counters and Report use fixed expressions instead.
        /// StringDictionary throws on a duplicate key, so each column name can be added only once.
        /// </summary>
        private void InitializeColumnConvertDictionary()
        {
            columnConvertDictionary = new StringDictionary();
            
            string id = dataSource.JobTable.IDColumn.ColumnName;
            // The ID key also maps to the num expression. The Num column is captioned with the ID
            // column's name and ConvertColumnName matches by caption, so whichever of the two
            // columns matches first, the query field is the same.
            columnConvertDictionary.Add(id, string.Format(COLUMN_FORMAT, dataSource.JobTable.NumColumn.ColumnName.ToLower()));

            string num = dataSource.JobTable.NumColumn.ColumnName;
            columnConvertDictionary.Add(num, string.Format(COLUMN_FORMAT, num.ToLower()));

            string name = dataSource.JobTable.NameColumn.ColumnName;
            columnConvertDictionary.Add(name, string.Format(COLUMN_FORMAT, name.ToLower()));

            string user = dataSource.JobTable.UserColumn.ColumnName;
            columnConvertDictionary.Add(user, string.Format(COLUMN_FORMAT, user.ToLower()));

            string started = dataSource.JobTable.StartedColumn.ColumnName;
            columnConvertDictionary.Add(started, string.Format(COLUMN_FORMAT, started.ToLower()));

            string finished = dataSource.JobTable.FinishedColumn.ColumnName;
            columnConvertDictionary.Add(finished, "this.finished");

            string status = dataSource.JobTable.StatusColumn.ColumnName;
            columnConvertDictionary.Add(status, string.Format(COLUMN_FORMAT, status.ToLower()));

            string processed = dataSource.JobTable.ProcessedColumn.ColumnName;
            columnConvertDictionary.Add(processed, "this.recordsProcessed");
            
            string succeeded = dataSource.JobTable.SucceededColumn.ColumnName;
            columnConvertDictionary.Add(succeeded, "this.recordsSucceeded");

            string failed = dataSource.JobTable.FailedColumn.ColumnName;
            columnConvertDictionary.Add(failed, "this.recordsFailed");

            string report = dataSource.JobTable.ReportColumn.ColumnName;
            // Report maps to a size() expression over the reports collection, which
            // GetDatabaseField unwraps to "reports" for sorting.
            columnConvertDictionary.Add(report, "size(this.reports)");

            string malformed = dataSource.JobTable.MalformedColumn.ColumnName;
            columnConvertDictionary.Add(malformed, "this.recordsMalformed");

            string comment = dataSource.JobTable.CommentColumn.ColumnName;
            columnConvertDictionary.Add(comment, string.Format(COLUMN_FORMAT, comment.ToLower()));
        }

        /// <summary>
        /// Finds the first band-0 column whose caption equals the text, ordinal, then looks up its
        /// key. An empty text or an unknown caption returns an empty string, which GetCurrentFilter
        /// treats as "no column chosen".
        /// </summary>
        private string ConvertColumnName(string filterValue)
        {
            var colvalue = string.Empty;
            var colkey = string.Empty;

            if (filterValue.CompareTo(string.Empty) != 0)
            {
                foreach (UltraGridColumn col in jobGrid.DisplayLayout.Bands[0].Columns)
                {
                    if (col.Header.Caption.CompareTo(filterValue) == 0)
                    {
                        colkey = col.Key;
                        break;
                    }
                }

                if (columnConvertDictionary.ContainsKey(colkey))
                {
                    colvalue = columnConvertDictionary[colkey];
                }
            }

            return colvalue;
        }

        #endregion column converts

        #region filtering

        /// <summary>
        /// Offers the captions of all visible columns except Comment. The column whose key matches
        /// ColumnNameFilter, ignoring case, is preselected, and the Started and Finished captions
        /// are also passed separately as the date/time columns.
        /// </summary>
        private void PopulateColumnComboEditor()
        {
            StringCollection columns = new StringCollection();
            StringCollection dateTimeColumns = new StringCollection();

            string commentColumn = dataSource.JobTable.CommentColumn.ColumnName;
            string startedColumn = dataSource.JobTable.StartedColumn.ColumnName;
            string finishedColumn = dataSource.JobTable.FinishedColumn.ColumnName;
            foreach (UltraGridColumn column in jobGrid.DisplayLayout.Bands[0].Columns)
            {
                if (column.Key.CompareTo(commentColumn) != 0 && !column.Hidden)
                {
                    string columnText = column.Header.Caption;
                    columns.Add(columnText);
                    if (column.Key.ToLower() == ColumnNameFilter.ToLower())
                    {
                        filterControl.ColumnComboSelectedItem = columnText;
                    }
                    if (column.Key.CompareTo(startedColumn) == 0 || column.Key.CompareTo(finishedColumn) == 0)
                    {
                        dateTimeColumns.Add(columnText);
                    }
                }
            }

            filterControl.DateTimeColumnKeys = dateTimeColumns;
            filterControl.PopulateColumnComboEditor(columns, ColumnNameFilter.ToLower());
        }

        /// <summary>
        /// Only StartedToday and NameIs produce a filter. Any other choice returns an empty string,
        /// and the base filter is not appended then. For example, NameIs gives "this.name = :value"
        /// followed by the strategy's BaseFilter.
        /// </summary>
        private string GetDefaultFilter()
        {
            string filterStr = string.Empty;
            switch (jobHistoryStrategy.UserFilter)
            {
                case UserFilter.StartedToday:
                    filterStr = GetTodayFilter();
                    break;
                case UserFilter.NameIs:
                    filterStr = GetNameFilter(jobHistoryStrategy.UserFilterValue);
                    break;
            }

            // set the filter later because if it's due to timed out,
            // the base filter has to be bypassed for the page to be displayed
            if (! String.IsNullOrEmpty(filterStr))
            {
                filterStr += jobHistoryStrategy.BaseFilter;
            }

            return filterStr;
        }

        /// <summary>
        /// Fills the filter controls so they show the default filter, then returns "this.started
        /// &gt;= :value". The value itself is bound later by GetVariables from the filter control.
        /// </summary>
        private string GetTodayFilter()
        {
            // Today's date as yyyy-MM-dd, followed by midnight in a 12-hour form.
            string today = System.DateTime.Now.ToString("yyyy-MM-dd");
            filterControl.FilterDateTimeControlText = today + " 12:00:00AM";
            filterControl.FilterLogicComboEditorValue = ">=";
            ColumnNameFilter = dataSource.JobTable.StartedColumn.ColumnName;
            filterControl.FilterColumnComboEditorText = ColumnNameFilter;
            return string.Format(FilterTemplate, ConvertColumnName(ColumnNameFilter), ">=");
        }

        /// <summary>
        /// Fills the controls with the given job name and the "=" operator, and returns the
        /// matching "this.name = :value" template.
        /// </summary>
        private string GetNameFilter(string jobName)
        {
            filterControl.FilterControlText = jobName;
            filterControl.FilterLogicComboEditorValue = "=";
            ColumnNameFilter = dataSource.JobTable.NameColumn.ColumnName;
            filterControl.FilterColumnComboEditorText = ColumnNameFilter;
            return string.Format(FilterTemplate, ConvertColumnName(ColumnNameFilter), "=");
        }

        /// <summary>
        /// The chosen column caption is turned into a query expression. If none matches, the
        /// default filter is used. "&gt;&lt;" means between, giving for example "this.started &gt;=
        /// :value and this.started &lt;= :value2"; any other operator text is inserted as is, such
        /// as "this.status = :value".
        /// </summary>
        private string GetCurrentFilter()
        {
            ColumnNameFilter = ConvertColumnName(filterControl.FilterColumnComboEditorValue);

            if (string.CompareOrdinal(ColumnNameFilter, string.Empty) == 0)
            {
                return GetDefaultFilter();
            }

            string filterStr;
            string filterLogic = filterControl.FilterLogicComboEditorValue;
            if (filterLogic == "><")
            {
                filterStr = string.Format(FilterIsBetweenTemplate, ColumnNameFilter);
            }
            else
            {
                filterStr = string.Format(FilterTemplate, ColumnNameFilter, filterLogic);
            }

            // set the filter later because if it's due to timed out,
            // the base filter has to be bypassed for the page to be displayed
            if (!String.IsNullOrEmpty(filterStr))
            {
                filterStr += jobHistoryStrategy.BaseFilter;
            }

            return filterStr;
        }

        /// <summary>
        /// For example, "42" filtered on Report becomes the int 42 and on Processed the long 42,
        /// while "4x" or any value on Name stays as entered. The first entry is always keyed
        /// "value"; the filter control supplies the optional second entry.
        /// </summary>
        private MapEntry[] GetVariables()
        {
            object filterValue = filterControl.FilterValue;

            
            if (filterValue != null && !IsDate() && IsNumericField() && IsNumeric(filterValue.ToString()))
            {
                // Report and ID values are parsed as Int32 and the rest as Int64. Only digits pass
                // IsNumeric, so there is no sign to handle. A digit string too long for the type
                // is left as text.
                int intValue;
                long longValue;
                if (IsReport() || IsId()) // reports and ids always come out as int 
                {
                    if (Int32.TryParse(filterValue.ToString(), out intValue))
                        filterValue = intValue;
                }
                else if (Int64.TryParse(filterValue.ToString(), out longValue))
                {
                    filterValue = longValue;
                }
            }

            MapEntry mapEntry = new MapEntry
            {
                key = "value",
                value = filterValue
            };

            // A date value is rebuilt with the same ticks but marked Local, so its clock time is
            // kept and only its kind changes.
            if (filterValue != null && filterValue is DateTime)
            {
                mapEntry = new MapEntry
                {
                    key = "value",
                    value = new DateTime(((DateTime)filterValue).Ticks, DateTimeKind.Local)
                };
            }
            
            var optionalMapEntry = filterControl.GetSecondOperand();

            if (optionalMapEntry == null)
            {
                return new [] {mapEntry};
            } 

            return new [] {mapEntry, optionalMapEntry};
        }

        /// <summary>
        /// Every column other than Name, User, Comment and Status counts as numeric. That includes
        /// Started and Finished, which is why GetVariables checks IsDate first.
        /// </summary>
        private bool IsNumericField()
        {
            bool status = true;
            string filterColumn = filterControl.FilterColumnComboEditorValue;
            if (filterColumn.CompareTo(dataSource.JobTable.NameColumn.ColumnName) == 0 ||
                filterColumn.CompareTo(dataSource.JobTable.UserColumn.ColumnName) == 0 ||
                filterColumn.CompareTo(dataSource.JobTable.CommentColumn.ColumnName) == 0 ||
                filterColumn.CompareTo(dataSource.JobTable.StatusColumn.ColumnName) == 0)
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// char.IsDigit also accepts decimal digits from other scripts; such text passes here but
        /// fails the integer parse and is left as text.
        /// </summary>
        private bool IsNumeric(string text)
        {
            // Empty text does not count as numeric here.
            return text.Length > 0 && text.All(char.IsDigit);
        }

        /// <summary>
        /// Compares the selected column with the Report column name ordinally, that is, exact and
        /// case-sensitive.
        /// </summary>
        private bool IsReport()
        {
            bool result = false;
            if (String.CompareOrdinal(filterControl.FilterColumnComboEditorValue, dataSource.JobTable.ReportColumn.ColumnName) == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Same ordinal test against the ID column name, so the ID filter values are parsed as
        /// Int32.
        /// </summary>
        private bool IsId()
        {
            bool result = false;
            if (String.CompareOrdinal(filterControl.FilterColumnComboEditorValue, dataSource.JobTable.IDColumn.ColumnName) == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True only for Started and Finished; such values are never run through the numeric parse.
        /// </summary>
        private bool IsDate()
        {
            bool status = false;

            string filterColumn = filterControl.FilterColumnComboEditorValue;
            if (filterColumn.CompareTo(dataSource.JobTable.StartedColumn.ColumnName) == 0 ||
                filterColumn.CompareTo(dataSource.JobTable.FinishedColumn.ColumnName) == 0)
            {
                status = true;
            }

            return status;
        }

        #endregion filtering

        /// <summary>
        /// Does nothing unless the strategy allows details, and passes the active job's id ("0"
        /// when the grid is empty).
        /// </summary>
        private void ShowDetails()
        {
            if (jobHistoryStrategy.AllowDetail)
            {
                executionDetails.Show(false, GetSelectJobID());
            }
        }

        private string GetSelectJobID()
        {
            return GetColumnValue(dataSource.JobTable.IDColumn.ColumnName);
        }

        private string GetSelectJobName()
        {
            return GetColumnValue(dataSource.JobTable.NameColumn.ColumnName);
        }

        /// <summary>
        /// Reads from the active row, or from the first row when none is active. It returns "0"
        /// when there are no rows or the cell is null, so callers always get a string.
        /// </summary>
        private string GetColumnValue(string columnName)
        {
            UltraGridColumn column = jobGrid.DisplayLayout.Bands[0].Columns[columnName];
            UltraGridRow selectedRow = jobGrid.DisplayLayout.ActiveRow;
            if (selectedRow == null && jobGrid.Rows.Count > 0)
            {
                selectedRow = jobGrid.Rows[0];
            }

            string value = "0";
            if (selectedRow != null && selectedRow.Cells != null && selectedRow.Cells[column].Value != null)
            {
                value = selectedRow.Cells[column].Value.ToString();
            }

            return value;
        }

        /// <summary>
        /// The job fields always come from the job row. Started is parsed from the cell's string
        /// form using the current culture.
        /// </summary>
        private JobResultCollection GetSelectedJobResults()
        {
            JobResultCollection results = new JobResultCollection();

            foreach (UltraGridRow row in jobGrid.Selected.Rows)
            {
                JobResult result = new JobResult();

                // A row in the top band is a job row. Any other selected row is treated as a bundle
                // row under its parent job.
                bool isParentRow = row.Band.Index == 0;
                UltraGridRow jobRow;
                UltraGridRow bundleRow;

                if (isParentRow)
                {
                    jobRow = row;
                    bundleRow = null;
                }
                else
                {
                    jobRow = row.ParentRow;
                    bundleRow = row;
                }

                // Id and Num are read through the JobDataSet's Job table and the other fields
                // through JobTable; both name the same column names.
                result.id = Convert.ToString(jobRow.Cells[dataSource.JobDataSet.Job.IDColumn.ColumnName].Value);
                result.num = Convert.ToInt32(jobRow.Cells[dataSource.JobDataSet.Job.NumColumn.ColumnName].Value);
                result.name = (jobRow.Cells[dataSource.JobTable.NameColumn.ColumnName].Value).ToString();
                result.started = DateTime.Parse((jobRow.Cells[dataSource.JobTable.StartedColumn.ColumnName].Value).ToString());

                if (isParentRow)
                {
                    result.resourceBundles = bundleDescriptorMap[result.id];
                }
                else
                {
                    // Keeps only the cached descriptors whose id equals the selected bundle row's
                    // ID cell. For example, a job cached with bundles "a" and "b" and a selected
                    // child row with ID "b" yields a single-element array holding "b".
                    result.resourceBundles = (from descriptor in bundleDescriptorMap[result.id]
                                              select new
                                                  {
                                                      descriptor,
                                                      bundleId =
                                                      bundleRow.Cells[
                                                          dataSource.JobDataSet.ResourceBundles.IDColumn.ColumnName]
                                                          .Value
                                                  } into e
                                              where e.descriptor.id == Convert.ToString(e.bundleId)
                                              select
                                                  e.descriptor).ToArray();
                }

                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// The active row is added to the selection first, so pressing Delete on a row that is
        /// merely active still deletes it. Nothing happens unless at least one row is selected and
        /// the user answers Yes.
        /// </summary>
        private void DeleteJobInstance()
        {
            if(jobGrid.ActiveRow != null)
                jobGrid.ActiveRow.Selected = true;

            if (jobGrid.Selected.Rows.Count > 0 && MessageBox.Show(Resources.DeleteJobMessage,
                                                    Resources.ExecutionHistoryString,
                                                    MessageButtons.YesNo) == MessageResult.Yes)
            {
                Cursor oldDefaultCursor = this.Cursor;
                try
                {
                    this.Cursor = Cursors.WaitCursor;

                    // Do not delete jobs that are still running
                    // For safety, enumerate all finished states, instead of checking for the running state
                    string idColumnName = dataSource.JobTable.IDColumn.ColumnName;
                    UltraGridColumn jobIdColumn = jobGrid.DisplayLayout.Bands[0].Columns[idColumnName];
                    string statusColumnName = dataSource.JobTable.StatusColumn.ColumnName;
                    UltraGridColumn jobStatusColumn = jobGrid.DisplayLayout.Bands[0].Columns[statusColumnName];
                    foreach (UltraGridRow row in jobGrid.Selected.Rows)
                    {
                        string status = Convert.ToString(row.Cells[jobStatusColumn].Value);
                        // Rows in any other status are skipped without a message. The
                        // non-short-circuit "|" evaluates every comparison but gives the same
                        // result as "||".
                        if (status == CANCELLED | status == FAILED | status == SUCCEEDED | status == SUCCEEDED_WITH_COMMENTS)
                        {
                            string jobId = Convert.ToString(row.Cells[jobIdColumn].Value);
                            // Deletes run one by one. A failure stops the remaining rows, shows
                            // one error, and the grid is then refreshed in finally.
                            executionHistoryModel.DeleteJob(jobId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Delete job failed", ex);
                    MessageBox.ShowError(Resources.DeleteJobFailedString, ex);
                }
                finally
                {
                    RefreshGrid(true);
                    this.Cursor = oldDefaultCursor;
                }
            }
        }

        /// <summary>
        /// When the inner exception's message names one of the expected argument or state
        /// exceptions, the caller's friendly message is shown as information. Any other failure
        /// gets the generic command-failed error with details.
        /// </summary>
        private void ShowException(Exception ex, string message, string title)
        {
            if (ex.InnerException != null && NormalException(ex.InnerException))
            {
                MessageBox.Show(message, title, MessageButtons.OK, MessageIcon.Information);
            }
            else
            {
                MessageBox.ShowError(Resources.CommandFailedString, ex);
            }
        }

        /// <summary>
        /// Matches by substring of the message text rather than by exception type.
        /// </summary>
        private bool NormalException(Exception e)
        {
            if (e == null)
                return false;

            // soap exception?
            return e.Message.IndexOf("IllegalArgumentException") > -1 ||
                    e.Message.IndexOf("IllegalStateException") > -1;
        }

        #region Export
        /// <summary>
        /// Exports what the grid holds, so only the current page and its current columns reach the
        /// Excel file.
        /// </summary>
        private void Export(string fullFilename)
        {
            ultraGridExcelExporter1.Export(jobGrid, fullFilename);
        }

        #endregion Export

        /// <summary>
        /// Starts in the user's Personal (My Documents) folder, adds the default extension when
        /// none is typed, and exports only on OK, using the full path of the chosen name.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                AddExtension = true,
                CheckFileExists = false,
                DefaultExt = Resources.DefaultExportExtension,
                FileName = Resources.DefaultExportFileName,
                Filter = Resources.ExportFilter,
                FilterIndex = 1,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                RestoreDirectory = true,
                ShowHelp = false,
                Title = Resources.ExportDialogTitle
            };

            DialogResult dr = dialog.ShowDialog();
            if (dr == DialogResult.OK)
            {
                string fullFilename = Path.GetFullPath(dialog.FileName);
                Export(fullFilename);
            }
        }

        /// <summary>
        /// Disposes the column chooser dialog when it closes, so each display gets a new dialog.
        /// </summary>
        private void OnBeforeColumnChooserDisplayed(object sender, BeforeColumnChooserDisplayedEventArgs e)
        {
            e.Dialog.DisposeOnClose = Infragistics.Win.DefaultableBoolean.True;
        }

        /// <summary>
        /// Re-docks the navigator using its new client width on every size change.
        /// </summary>
        void navigationControlJobs_SizeChanged(object sender, System.EventArgs e)
        {
            // Fix Margin issue related to Default view.

            navigationControlJobs.AdjustDockingPosition(navigationControlJobs.ClientSize.Width);
        }

        private void jobGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
        }

        private void jobGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            //When sort columny the first page will be shown
            navigationControlJobs.MoveIntoFirstPage();
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel filterPanel;
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread and the handler can update the
        /// grid directly; the designer's 30000 ms is replaced by LoadData.
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;
        private System.Windows.Forms.TableLayoutPanel mainTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel buttonsTableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button detailButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button resumeButton;
        private System.Windows.Forms.Button pauseButton;
        private System.Windows.Forms.Button exportButton;
        private Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter ultraGridExcelExporter1;
        /// <summary>
        /// The designer sets 25 items per page and page 1; ItemsPerPage is both the page size sent
        /// to GetJobsByPage and the step used by the paging handlers.
        /// </summary>
        private PageNavigator navigationControlJobs;
        private Infragistics.Win.UltraWinGrid.UltraGrid jobGrid;

        /// <summary>
        /// Disposes the components container, which owns the refresh timer and the Excel exporter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the panels, buttons, grid, navigator and exporter, and wires their
        /// events. Header clicks allow multi-column sorting, which GetOrders turns into server sort
        /// orders. The grid uses the group-by view style and allows one selected cell at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobHistoryControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            this.filterPanel = new System.Windows.Forms.Panel();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.buttonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.detailButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.exportButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.resumeButton = new System.Windows.Forms.Button();
            this.pauseButton = new System.Windows.Forms.Button();
            this.jobGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.navigationControlJobs = new PageNavigator();
            this.ultraGridExcelExporter1 = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter(this.components);
            this.mainTableLayoutPanel.SuspendLayout();
            this.buttonsTableLayoutPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jobGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // filterPanel
            // 
            resources.ApplyResources(this.filterPanel, "filterPanel");
            this.filterPanel.Name = "filterPanel";
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 30000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // mainTableLayoutPanel
            // 
            resources.ApplyResources(this.mainTableLayoutPanel, "mainTableLayoutPanel");
            this.mainTableLayoutPanel.Controls.Add(this.buttonsTableLayoutPanel, 0, 3);
            this.mainTableLayoutPanel.Controls.Add(this.filterPanel, 0, 0);
            this.mainTableLayoutPanel.Controls.Add(this.jobGrid, 0, 1);
            this.mainTableLayoutPanel.Controls.Add(this.navigationControlJobs, 0, 2);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            // 
            // buttonsTableLayoutPanel
            // 
            resources.ApplyResources(this.buttonsTableLayoutPanel, "buttonsTableLayoutPanel");
            this.buttonsTableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.buttonsTableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 1, 0);
            this.buttonsTableLayoutPanel.Name = "buttonsTableLayoutPanel";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.detailButton);
            this.flowLayoutPanel1.Controls.Add(this.deleteButton);
            this.flowLayoutPanel1.Controls.Add(this.exportButton);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // detailButton
            // 
            resources.ApplyResources(this.detailButton, "detailButton");
            this.detailButton.Name = "detailButton";
            this.detailButton.Click += new System.EventHandler(this.detailButton_Click);
            // 
            // deleteButton
            // 
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // exportButton
            // 
            resources.ApplyResources(this.exportButton, "exportButton");
            this.exportButton.Name = "exportButton";
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.cancelButton);
            this.flowLayoutPanel2.Controls.Add(this.resumeButton);
            this.flowLayoutPanel2.Controls.Add(this.pauseButton);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // resumeButton
            // 
            resources.ApplyResources(this.resumeButton, "resumeButton");
            this.resumeButton.Name = "resumeButton";
            this.resumeButton.Click += new System.EventHandler(this.resumeButton_Click);
            // 
            // pauseButton
            // 
            resources.ApplyResources(this.pauseButton, "pauseButton");
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            // 
            // jobGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.Appearance = appearance1;
            this.jobGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.jobGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.jobGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.jobGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.jobGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.jobGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.jobGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.jobGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.Override.CardAreaAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.BorderColor = System.Drawing.Color.Silver;
            appearance6.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.Override.CellAppearance = appearance6;
            this.jobGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.jobGrid.DisplayLayout.Override.CellPadding = 0;
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance7.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance7.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.Override.GroupByRowAppearance = appearance7;
            this.jobGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.jobGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.jobGrid.DisplayLayout.Override.MaxSelectedCells = 1;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            resources.ApplyResources(appearance9.FontData, "appearance9.FontData");
            resources.ApplyResources(appearance9, "appearance9");
            appearance9.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.Override.RowAppearance = appearance9;
            this.jobGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.jobGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            appearance10.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(appearance10.FontData, "appearance10.FontData");
            resources.ApplyResources(appearance10, "appearance10");
            appearance10.ForceApplyResources = "FontData|";
            this.jobGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance10;
            this.jobGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.jobGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.jobGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            resources.ApplyResources(this.jobGrid, "jobGrid");
            this.jobGrid.Name = "jobGrid";
            this.jobGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.jobGrid.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.jobGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.jobGrid_InitializeLayout);
            this.jobGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.jobGrid_InitializeRow);
            this.jobGrid.AfterRowActivate += new System.EventHandler(this.jobGrid_AfterRowActivate);
            this.jobGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.jobGrid_AfterSelectChange);
            this.jobGrid.BeforeSortChange += new Infragistics.Win.UltraWinGrid.BeforeSortChangeEventHandler(this.jobGrid_BeforeSortChange);
            this.jobGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.jobGrid_AfterSortChange);
            this.jobGrid.BeforeColumnChooserDisplayed += new Infragistics.Win.UltraWinGrid.BeforeColumnChooserDisplayedEventHandler(this.OnBeforeColumnChooserDisplayed);
            this.jobGrid.VisibleChanged += new System.EventHandler(this.jobGrid_VisibleChanged);
            this.jobGrid.DoubleClick += new System.EventHandler(this.jobGrid_DoubleClick);
            this.jobGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.jobGrid_KeyDown);
            this.jobGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jobGrid_MouseDown);
            // 
            // navigationControlJobs
            // 
            this.navigationControlJobs.ActivePage = 1;
            resources.ApplyResources(this.navigationControlJobs, "navigationControlJobs");
            this.navigationControlJobs.ItemsPerPage = 25;
            this.navigationControlJobs.Name = "navigationControlJobs";
            this.navigationControlJobs.TotalItems = 0;
            this.navigationControlJobs.SizeChanged += new System.EventHandler(this.navigationControlJobs_SizeChanged);
            // 
            // JobHistoryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mainTableLayoutPanel);
            this.Name = "JobHistoryControl";
            this.Load += new System.EventHandler(this.JobHistoryControl_Load);
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            this.buttonsTableLayoutPanel.ResumeLayout(false);
            this.buttonsTableLayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jobGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
