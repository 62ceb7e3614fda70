/*
 * A Windows Forms control that shows a pageable, filterable grid of process-flow runs, with each
 * run's activity rows in a child band, and reads its data from an ExecutionHistoryModel. LoadData
 * stores the model and runs LoadProcessFlowData. That method builds a WebServiceQuery from the
 * filter control's column, operator and value and from the grid's sort indicators. It then asks
 * the model for the total count and for one page starting at _start, and loads the result into the
 * ProcessFlowData bound to the grid. A timer repeats the query while the model reports
 * auto-refresh on and the job tab not selected. Cancel, delete and detail actions act on the
 * active or selected flow row; they are enabled by flow state and by the model's delete
 * permission, and each ends by reloading the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Elvizo.ESD.CM;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Utilities;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinToolbars;
using MessageBox = Elvizo.ESD.CM.MessageBox;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// List all the process flows with the activity status
    /// The user programmer can cancel, delete and proceed viewing details.
    /// </summary>
    public class ProcessFlowHistoryControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Filter for the "between" operator. {0} takes the server field name from
        /// columnConvertDictionary, and :value and :value2 are bound by the two entries from
        /// GetVariables. For the field "started" this gives "started &gt;= :value and started &lt;=
        /// :value2".
        /// </summary>
        private const string FilterIsBetweenTemplate = "{0} >= :value and {0} <= :value2";

        /// <summary>
        /// Filter for a single operator: {0} is the server field and {1} the operator text from the
        /// filter control. Field "state" with operator "=" gives "state = :value".
        /// </summary>
        private const string FilterTemplate = "{0} {1} :value";

        /// <summary>
        /// The three states below mark a finished flow. EnableProcessFlowControlsForActiveRow and
        /// DeleteProcessFlowInstance compare ProcessFlowStatusRow.State against them, so only flows
        /// in these states can be deleted and only other states can be cancelled.
        /// </summary>
        private const string CANCELLED = "cancelled";
        private const string FAILED = "failed";
        private const string SUCCEEDED = "succeeded";
        /// <summary>
        /// Keys of the two context-menu tools. CreatePopupButton, the ToolClick switch and
        /// EnableProcessFlowControls all look tools up by these keys, so they must stay in step.
        /// </summary>
        private const string DELETE = "Delete";
        private const string CANCEL = "Cancel";
        /// <summary>
        /// Image names passed to ImageManager.GetImage for the Cancel and Delete menu entries.
        /// </summary>
        private const string ICON_STOP = "media_stop.png";
        private const string ICON_DELETE = "delete.png";
        /// <summary>
        /// Setting name read by LoadData to set the refresh timer interval in milliseconds.
        /// </summary>
        private const string ExecutionTimeoutString = "EXECUTION_TIMEOUT";
        /// <summary>
        /// Display format for the Started and Finished columns of both bands: month/day/year and a
        /// 12-hour time with the AM/PM mark attached straight after the seconds.
        /// </summary>
        private const string DateTimeFormat = "MM/dd/yyyy hh:mm:sstt";

        /// <summary>
        /// Used only when deleting a process flow fails.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ProcessFlowHistoryControl));

        /// <summary>
        /// Created once by AddFilterControl. It supplies the filter column caption, the operator
        /// and the operand values for each query, and GetDefaultFilter writes defaults back into
        /// it.
        /// </summary>
        private FilterControl filterControl;
        /// <summary>
        /// Execution details
        /// </summary>   
        Elvizo.ESD.Common.Applications.Execution.Details.ExecutionDetails executionDetails;
        /// <summary>
        /// Must be set before ShowDetails runs, because ShowDetails calls Show on this object
        /// directly.
        /// </summary>
        public Elvizo.ESD.Common.Applications.Execution.Details.ExecutionDetails ExecutionDetails
        {
            set
            {
                executionDetails = value;
            }
            get
            {
                return executionDetails;
            }
        }
        /// <summary>
        /// datasource for the work flow
        /// </summary>
        readonly ProcessFlowData dataSource;

        /// <summary>
        /// execution history model
        /// </summary>
        ExecutionHistoryModel executionHistoryModel;

        /// <summary>
        /// toolbars manager for context menu
        /// </summary>
        UltraToolbarsManager toolbarsManager;


        /// <summary>
        ///  the context menu tool for processflow grid
        /// </summary>
        PopupMenuTool contextMenu;

        /// <summary>
        /// the current mouse position
        /// </summary>
        Point mousePoint = new Point(0, 0);

        /// <summary>
        /// Column Name Dictionary
        /// </summary>
        StringDictionary columnConvertDictionary = null;

        /// <summary>
        /// Has Delete Permission for the selected process flow
        /// </summary>
        bool HasDeletePermission;

        /// <summary>
        /// Column Name in the Filter
        /// </summary>
        string columnNameFilter = "";

        /// <summary>
        /// Index of the first process flow of the current page
        /// </summary>
        private long _start;

        /// <summary>
        /// Total number of process flows
        /// </summary>
        private long _count;

        public ProcessFlowHistoryControl()
        {
            // The designer controls have to exist first: AddFilterControl fills filterPanel, and
            // CreatePopUp copies the button captions and attaches the menu to the grid.
            // InitializeColumnConvertDictionary reads column names from dataSource, so it runs
            // after dataSource is created.
            InitializeComponent();
            AddFilterControl();
            CreatePopUp();

            dataSource = new ProcessFlowData();
            processFlowGrid.DataSource = dataSource.InstanceData;
            InitializeColumnConvertDictionary();

            // Set the customized string for ultragrid
            ResourceCustomizer custom = Infragistics.Win.UltraWinGrid.Resources.Customizer;
            // The grid library's Customizer is reached through a static property, so these prompt,
            // tooltip and caption strings apply library-wide each time a control of this type is
            // built.
            custom.SetCustomizedString("GroupByBoxDefaultPrompt", Elvizo.ESD.Common.Applications.Execution.Properties.Resources.GroupByBoxDefaultPrompt);
            custom.SetCustomizedString("ColumnChooserButtonToolTip", Elvizo.ESD.Common.Applications.Execution.Properties.Resources.FieldChooserTooltip);
            custom.SetCustomizedString("ColumnChooserDialogCaption", Elvizo.ESD.Common.Applications.Execution.Properties.Resources.FieldChooserCaption);
            custom.SetCustomizedString("ColumnChooserAllBandsItem", Elvizo.ESD.Common.Applications.Execution.Properties.Resources.AllBrand);

            // A refresh from the navigator reloads data at once. A page change only recomputes
            // _start, so the new page is fetched on the next refresh or timer tick.
            navigationControlFlows.RefreshEvent +=new EventHandler(NavigationControlFlows_RefreshEvent);
            navigationControlFlows.PageUpdateEvent +=new EventHandler(NavigationControlFlows_PageUpdateEvent);
            navigationControlFlows.AdjustDockingPosition(navigationControlFlows.Width);
        }

        /// <summary>
        /// Navigation Control Flows Refresh Event
        /// </summary>
        private void NavigationControlFlows_RefreshEvent(object sender, EventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Navigation Control Flows Page Update Event
        /// </summary>
        private void NavigationControlFlows_PageUpdateEvent(object sender, EventArgs e)
        {
            int pageSize = navigationControlFlows.ItemsPerPage;
            int currentPage = navigationControlFlows.ActivePage;

            // A navigator that reports page 0 is treated as page 1, which keeps _start from going
            // negative.
            if (currentPage == 0)
            {
                currentPage = 1;
            }

            // Zero-based index of the first row of the page. With 25 items per page on page 3,
            // _start = 25 * 2 = 50.
            _start = pageSize * (currentPage - 1);
        }

        private void RefreshAll()
        {
            // Reuses the model from the last LoadData. If that was null, LoadData skips the query.
            this.LoadData(executionHistoryModel);
        }

        /// <summary>
        /// Auto Load Data 
        /// </summary>
        /// <param name="executionModel">ExecutionHistoryModel input</param>
        public void LoadData(ExecutionHistoryModel executionModel)
        {
            // The model is stored even when null. The query is skipped in that case, but the timer
            // interval below is still updated.
            executionHistoryModel = executionModel;
            if (executionHistoryModel != null)
            {
                LoadProcessFlowData();
            }
            // The setting falls back to 30000 ms, the same as the designer default. This only
            // changes the interval; OnActive or RefreshGrid starts the timer.
            refreshTimer.Interval = Settings.LoadIntSetting(ExecutionTimeoutString, 30000);
        }

        /// <summary>
        /// Shut down the back process
        /// </summary>
        public void ShutDown()
        {
            // Stops auto-refresh only. OnActive, or the next successful RefreshGrid, starts it
            // again.
            if (refreshTimer.Enabled)
            {
                refreshTimer.Stop();
            }
        }

        /// <summary>
        /// Active the tab page to do auto load
        /// </summary>
        public void OnActive()
        {
            // Also called from the Load handler, so the timer runs as soon as the control is first
            // shown.
            if (!refreshTimer.Enabled)
            {
                refreshTimer.Start();
            }
        }
        #region process control actions
        private void detailButton_Click(object sender, System.EventArgs e)
        {            
            this.ShowDetails();
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            //Save the current cursor,and set it to wait cursor
            Cursor cursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.WaitCursor;                            
                // GetSelectProcessID returns "0" when no flow row can be found, and that value is
                // still passed to the model.
                executionHistoryModel.ProcessFlowExecutionStop(GetSelectProcessID());                           
            }
            catch (Exception ex)
            {
                // ShowException shows the plain cancel message only for the inner-exception kinds
                // that NormalException accepts; anything else goes to the generic error box.
                ShowException(ex, Elvizo.ESD.Common.Applications.Execution.Properties.Resources.CannotCancelProcessFlow, Elvizo.ESD.Common.Applications.Execution.Properties.Resources.ExecutionHistoryString);
            }
            finally
            {
                // The grid reloads whether or not the cancel succeeded, so a flow that was already
                // stopped shows its real state. RefreshGrid also restarts the timer.
                RefreshGrid();
                this.Cursor = cursor;
            }      
        }

        private void deleteButton_Click(object sender, System.EventArgs e)
        {
            DeleteProcessFlowInstance();
        }

        private void toolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Only the Cancel and Delete keys are handled. Cancel goes through the button handler
            // so that both paths share the cursor and error handling.
            switch (e.Tool.Key)
            {
                case DELETE:
                    DeleteProcessFlowInstance();
                    break;
                case CANCEL:
                    cancelButton_Click(this, new EventArgs());
                    break;
            }
        }
        #endregion

        #region event handlers for grid

        private void processFlowGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Replaces the designer's SortMulti, so clicking a header sorts by one column.
            // GetOrders still scans every column for indicators.
            e.Layout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            e.Layout.Bands[0].Header.Caption = Elvizo.ESD.Common.Applications.Execution.Properties.Resources.ProcessFlowStatus;

            int bandCount = e.Layout.Bands.Count;
            // Band 0 holds the flows. Every deeper band gets the activity caption with a bold band
            // header and non-bold column headers.
            for (int i = 1; i < bandCount; i++)
            {
                UltraGridBand tBand = e.Layout.Bands[i];
                tBand.Header.Caption = Elvizo.ESD.Common.Applications.Execution.Properties.Resources.ActivityStatus;
                tBand.HeaderVisible = true;
                tBand.Override.HeaderAppearance.FontData.Bold = DefaultableBoolean.True;

                foreach (UltraGridColumn col in tBand.Columns)
                {
                    col.Header.Appearance.FontData.Bold = DefaultableBoolean.False;
                }
            }
            // rename top band processNum column header to ProcessID
            // hide ProcessID in the band
            e.Layout.Bands[0].Columns[dataSource.ProcessFlowTable.ProcessNumColumn.ColumnName].Header.Caption = dataSource.ProcessFlowTable.ProcessIDColumn.ColumnName;
            // ProcessNum now shows with the ProcessID column's name as its caption, and the real
            // ProcessID column is hidden and left out of the column chooser. The ID is still read
            // from the hidden cell by GetColumnValue.
            e.Layout.Bands[0].Columns[dataSource.ProcessFlowTable.ProcessIDColumn.ColumnName].Hidden = true;
            e.Layout.Bands[0].Columns[dataSource.ProcessFlowTable.ProcessIDColumn.ColumnName].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;

            // hide ProcessID in the band (ActivityID)
            e.Layout.Bands[1].Columns[dataSource.ActivityTable.ProcessIDColumn.ColumnName].Hidden = true;
            // Band 1 is used directly here, so the data set is expected to produce at least one
            // child band.
            e.Layout.Bands[1].Columns[dataSource.ActivityTable.ProcessIDColumn.ColumnName].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;

            // disable sorting on the comments column
            e.Layout.Bands[0].Columns[dataSource.ProcessFlowTable.CommentsColumn.ColumnName].SortIndicator = SortIndicator.Disabled;

            // Started and Finished cells get the display format and become read-only. The
            // designer's EditAndSelectText click action would otherwise let them be edited.
            InitializeColumnFormat(e.Layout);
        }


        /// <summary>
        /// Applies DateTimeFormat and read-only to the Started and Finished columns of the flow
        /// band and of the first activity band.
        /// </summary>
        private void InitializeColumnFormat(UltraGridLayout layout)
        {
            // Initialize Process Flow band
            UltraGridBand tBand = layout.Bands[0];
            ProcessFlowDataSet.ProcessFlowStatusDataTable pft = dataSource.ProcessFlowTable;
            InitializeColumnFormat(tBand, pft.StartedColumn.ColumnName, DateTimeFormat, true);
            InitializeColumnFormat(tBand, pft.FinishedColumn.ColumnName, DateTimeFormat, true);

            // Initialize Activity band
            tBand = layout.Bands[1];
            ProcessFlowDataSet.ActivityStatusDataTable at = dataSource.ActivityTable;
            InitializeColumnFormat(tBand, at.StartedColumn.ColumnName, DateTimeFormat, true);
            InitializeColumnFormat(tBand, at.FinishedColumn.ColumnName, DateTimeFormat, true);
        }


        /// <summary>
        /// Looks the column up by key in the given band and sets its format. isReadOnly only ever
        /// adds NoEdit; passing false leaves the current activation unchanged.
        /// </summary>
        private void InitializeColumnFormat(UltraGridBand tBand,
            string columnKey,
            string format,
            bool isReadOnly)
        {
            UltraGridColumn tColumn = tBand.Columns[columnKey];
            tColumn.Format = format;

            if (isReadOnly)
            {
                tColumn.CellActivation = Activation.NoEdit;
            }
        }

        private void processFlowGrid_DoubleClick(object sender, System.EventArgs e)
        {
            // DoubleClick gives no position, so the point saved by the last MouseDown is used. The
            // element's ToString text is compared with full type names to tell whether a row
            // selector, cell, cell area or cell text was hit.
            String ui = this.processFlowGrid.DisplayLayout.UIElement.ElementFromPoint(mousePoint).ToString();

            //If rowSelector,Cell,RowCellArea,Text(CELL value) has been selected, show ExecutionDetail.
            if (ui == "Infragistics.Win.UltraWinGrid.RowSelectorUIElement" || ui == "Infragistics.Win.UltraWinGrid.CellUIElement"
                || ui == "Infragistics.Win.UltraWinGrid.RowCellAreaUIElement" 
                || ui == "Infragistics.Win.EditorWithTextDisplayTextUIElement") 
            {
                // Only top-level flow rows open details. Activity rows and rows under a group-by
                // row have a parent row and are ignored.
                if (this.processFlowGrid.Selected != null && this.processFlowGrid.ActiveRow.ParentRow == null)
                {
                    this.ShowDetails();
                }
            }
        }

        private void processFlowGrid_AfterRowActivate(object sender, System.EventArgs e)
        {
            EnableProcessFlowControlsForActiveRow();
        }

        private void processFlowGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            // If we have more than one row selected, only allow delete. Otherwise,
            // the logic below will turn off controls if multiple rows are selected.
            if (this.processFlowGrid.Selected.Rows.Count > 1)
            {
                // With several rows selected, only delete is requested. It is still gated by
                // HasDeletePermission inside EnableProcessFlowControls.
                this.EnableProcessFlowControls(false, true, false);
            }
            else
            {
                this.EnableProcessFlowControlsForActiveRow();
            }
        }

        private void processFlowGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // HasDeletePermission holds the result from the last EnableProcessFlowControls call,
            // so the key follows the same rule as the Delete button.
            if (e.KeyCode == Keys.Delete && HasDeletePermission)
            {
                this.DeleteProcessFlowInstance();
            }
        }

        private void processFlowGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // Saved for processFlowGrid_DoubleClick, which has no coordinates of its own.
            mousePoint.X = e.X;
            mousePoint.Y = e.Y;

            //If right button clicked,then the menu popped up and update the active rows to the current row of the clicked mouse
            if (e.Button == MouseButtons.Right)
            {
                // GetContext finds the row behind any element under the pointer, so a right-click
                // on an activity row activates that activity row. The menu actions then resolve it
                // to its flow row.
                UltraGridRow row = this.processFlowGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y)).GetContext(typeof(UltraGridRow)) as UltraGridRow;
                if (row != null)
                {
                    this.processFlowGrid.ActiveRow = row;
                }
            }

        }

        private void processFlowGrid_VisibleChanged(object sender, System.EventArgs e)
        {
            // Hiding the grid stops the timer. Only OnActive or a later RefreshGrid starts it
            // again.
            if (!this.Visible)
            {
                this.ShutDown();
            }
        }

        private void refreshTimer_Tick(object sender, System.EventArgs e)
        {
            // Reads the model without a null check, so LoadData must have supplied a model before
            // the first tick. The designer interval is 30 s.
            if (executionHistoryModel.IsAutoRefreshEnabled && !executionHistoryModel.IsJobTabSelected)
            {
                RefreshGrid();
            }
        }

        #endregion

        /// <summary>
        /// Add controls to the filter panel
        /// </summary>
        private void AddFilterControl()
        {
            // The existing filter control is reused on repeat calls. The panel is cleared first so
            // the control is never added twice.
            if (filterControl == null)
            {
                filterControl = new FilterControl();
            }

            //Set the discription on Filter Panel
            filterControl.filterDescription = Elvizo.ESD.Common.Applications.Execution.Properties.Resources.FilterPFDescriptionString;                
            this.filterPanel.Controls.Clear();
            this.filterPanel.Controls.Add(filterControl);
            filterControl.Dock = DockStyle.Fill;
        }

        private void EnableProcessFlowControls(bool enable)
        {
            // Export depends only on whether the grid has rows, whatever the enable flag is.
            this.exportButton.Enabled = this.processFlowGrid.Rows.Count > 0;
            // If there is an active row, its state decides the buttons and the flag is ignored.
            // Otherwise all three actions and the grid itself follow the flag, so an empty result
            // disables the grid until rows return.
            if (this.processFlowGrid.ActiveRow != null)
            {
                this.EnableProcessFlowControlsForActiveRow();
            }
            else
            {
                this.EnableProcessFlowControls(enable, enable, enable);
                this.processFlowGrid.Enabled = enable;
            }
        }

        private void EnableProcessFlowControls(bool isCancelEnable, bool isDeleteEnable, bool isDetailEnable)
        {
            // The permission is asked from the model on every call, for the flow name found by
            // GetColumnValue, which may be "0" when no flow row exists. The result is cached for
            // the Delete key.
            HasDeletePermission = executionHistoryModel.HasDeleteProcessflowPermission(this.GetSelectProcessflowName());
            this.deleteButton.Enabled = isDeleteEnable && HasDeletePermission ;
            this.cancelButton.Enabled = isCancelEnable;
            this.detailButton.Enabled = isDetailEnable;

            // The context menu exists from CreatePopUp onward. The check covers calls made before
            // that.
            if (this.contextMenu != null)
            {
                this.contextMenu.Tools[DELETE].SharedProps.Enabled = (isDeleteEnable && HasDeletePermission);
                this.contextMenu.Tools[CANCEL].SharedProps.Enabled = isCancelEnable;
            }
        }

        private void EnableProcessFlowControlsForActiveRow()
        {
            this.exportButton.Enabled = this.processFlowGrid.Rows.Count > 0;
            UltraGridRow ultraRow = this.processFlowGrid.ActiveRow;
            // A ListIndex of -1 marks rows with no data row behind them. A flow row is one with no
            // parent or with a group-by row as parent; any other row is an activity row, and all
            // three actions are turned off for it.
            if (ultraRow.ListIndex != -1
                && (ultraRow.ParentRow == null || ultraRow.ParentRow is UltraGridGroupByRow))
            { 
                // ListIndex is used as an index into ProcessFlowTable.Rows, so this relies on the
                // grid's band-0 list order matching the table's row order.
                string state = (dataSource.ProcessFlowTable.Rows[ultraRow.ListIndex] as ProcessFlowDataSet.ProcessFlowStatusRow).State;
                if (state == SUCCEEDED //Succeeded
                    || state == FAILED //Failed
                    || state == CANCELLED) //Cancelled
                {
                    // A finished flow can be deleted and viewed but not cancelled. A running flow
                    // (below) can be cancelled and viewed but not deleted.
                    this.EnableProcessFlowControls(false, true, true);
                }
                else
                {
                    this.EnableProcessFlowControls(true, false, true);
                }
            }
            else
            {
                this.EnableProcessFlowControls(false, false, false);
            }
        }

        private void LoadProcessFlowData()
        {
            // The sort is read before the reload, so the server gets the order currently shown in
            // the headers.
            ESDSortOrder[] orders = this.GetOrders();

            // build query
            WebServiceQuery query = new WebServiceQuery();
            // GetCurrentFilter also sets columnNameFilter, which PopulateColumnComboEditor reads
            // later. It also runs before GetVariables, so any default that GetDefaultFilter writes
            // into the filter control is in place before FilterValue is read.
            query.filter = GetCurrentFilter();
            query.variables = GetVariables();
            query.ordering = orders;

            // Get all the process flow status of the resource group
            long pageSize = navigationControlFlows.ItemsPerPage;
            // The total and the page come from two separate model calls. The total sets the
            // navigator's page count and is cast to int for it.
            _count = executionHistoryModel.GetProcessFlowTotal(query);
            navigationControlFlows.TotalItems = (int)_count;
            ProcessFlowStatus[] statuses = executionHistoryModel.ListProcessFlowStatusByPage(query, _start, pageSize);

            // A null result clears any rows left from the last load and disables the controls. An
            // empty array is loaded as-is, and then the controls are disabled because its length
            // is 0.
            if (statuses != null)
            {
                dataSource.Load(statuses);
                this.EnableProcessFlowControls(statuses.Length != 0);
            }
            // Clear the data if there is any row left before clear the data
            else
            {
                if (dataSource.InstanceData.ProcessFlowStatus.Count > 0)
                {
                    dataSource.RemoveProcessFlowData();
                }
                this.EnableProcessFlowControls(false);
            }

            // update the columns in the combo editor
            PopulateColumnComboEditor();
            // Re-sorts the freshly loaded rows locally so they match the sort indicators still set
            // on the headers.
            RefreshSort();
        }

        private Elvizo.ESD.SAL.DataTypes.MapEntry[] GetVariables()
        {
            // Form default filter
            MapEntry firstOperand = new MapEntry() { key = "value", value = filterControl.FilterValue };
            // A DateTime is rebuilt from the same ticks with Kind set to Local. The wall-clock
            // time stays the same, but the value is no longer Unspecified, which changes how it is
            // serialized.
            if (filterControl.FilterValue != null && filterControl.FilterValue is DateTime)
            {
                firstOperand = new MapEntry()
                {
                    key = "value",
                    value = new DateTime(((DateTime)filterControl.FilterValue).Ticks, System.DateTimeKind.Local)
                };
            } 

            // A second operand is present only when the filter control supplies one, as the
            // between operator needs for :value2. Otherwise a one-entry array is sent.
            MapEntry secondOperand = filterControl.GetSecondOperand();
            if (secondOperand == null)
            {
                return new MapEntry[] { 
                     firstOperand
                };
            }
            else
            {
                return new MapEntry[] { 
                     firstOperand, 
                     secondOperand
                };
            }
        }

        private void RefreshGrid()
        {
            try
            {
                // The timer is stopped during the load so that a tick cannot start a second
                // reload, and started again after a successful load.
                this.refreshTimer.Stop();
                //Save the current cursor,and set it to wait cursor
                Cursor cursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                LoadProcessFlowData();
                this.Cursor = cursor;
                this.refreshTimer.Start();
            }
            catch (Exception ex)
            {
                // On failure the message only goes to the console. The cursor is set to Default
                // rather than the saved one, and the timer stays stopped until OnActive or another
                // successful refresh.
                System.Console.WriteLine(ex.Message);
                this.Cursor = Cursors.Default;
                this.refreshTimer.Stop();
            }
        }

        private void CreatePopUp()
        {
            // Must run after InitializeComponent, because the captions come from the designer
            // buttons and the menu is attached to processFlowGrid.
            this.toolbarsManager = new UltraToolbarsManager();
            this.contextMenu = new PopupMenuTool("contextMenu");

            this.toolbarsManager.ToolClick += new ToolClickEventHandler(toolbarsManager_ToolClick);
            this.toolbarsManager.Tools.Add(this.contextMenu);
            this.CreatePopupButton(CANCEL, cancelButton.Text, ICON_STOP);
            this.CreatePopupButton(DELETE, deleteButton.Text, ICON_DELETE);
            // Attaches the popup by its key, so the key here must match the one given to the
            // PopupMenuTool.
            this.toolbarsManager.SetContextMenuUltra(this.processFlowGrid, "contextMenu");
        }

        private void CreatePopupButton(String key, String caption, String iconName)
        {
            // Each button is added to the manager's tool collection first and then to the menu,
            // under the same key that EnableProcessFlowControls and the ToolClick switch use.
            ButtonTool popupButton = new ButtonTool(key);
            this.toolbarsManager.Tools.Add(popupButton);
            this.contextMenu.Tools.Add(popupButton);
            popupButton.SharedProps.Caption = caption;
            popupButton.SharedProps.AppearancesSmall.Appearance.Image = ImageManager.GetImage(iconName);
        }

        /// <summary>
        /// Maps grid column keys to the field names used in filter and sort text. ProcessID maps to
        /// processNum, ProcessFlowID to processFlowId and StartedBy to startedBy; the other columns
        /// map to their key in lower case. StringDictionary keys are not case-sensitive.
        /// </summary>
        private void InitializeColumnConvertDictionary()
        {
            columnConvertDictionary = new StringDictionary();

            string columnKey = dataSource.ProcessFlowTable.ProcessIDColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, "processNum");

            columnKey = dataSource.ProcessFlowTable.ProcessNumColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, columnKey.ToLower());

            columnKey = dataSource.ProcessFlowTable.ProcessFlowIDColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, "processFlowId");

            columnKey = dataSource.ProcessFlowTable.StartedByColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, "startedBy");

            columnKey = dataSource.ProcessFlowTable.StartedColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, columnKey.ToLower());
            
            columnKey = dataSource.ProcessFlowTable.FinishedColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, columnKey.ToLower());

            columnKey = dataSource.ProcessFlowTable.StateColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, columnKey.ToLower());

            columnKey = dataSource.ProcessFlowTable.CommentsColumn.ColumnName;
            columnConvertDictionary.Add(columnKey, columnKey.ToLower());
        }
        /// <summary>
        /// Pop up the combo editor of the column name in the filter
        /// </summary>
        private void PopulateColumnComboEditor()
        {
            // columnNames collects the captions offered in the filter combo. dateTimeNames
            // collects the subset marked as date-time columns.
            StringCollection columnNames = new StringCollection();
            StringCollection dateTimeNames = new StringCollection();

            string columnName = dataSource.ProcessFlowTable.CommentsColumn.ColumnName;
            // The relation name is the key of band 0's column that leads to the child band. It is
            // skipped because it is not a filterable field.
            String columnKey = dataSource.InstanceData.Relations[0].RelationName;
            string started = dataSource.ProcessFlowTable.StartedColumn.ColumnName;
            string finished = dataSource.ProcessFlowTable.FinishedColumn.ColumnName;

            foreach (UltraGridColumn ultraColumn in this.processFlowGrid.DisplayLayout.Bands[0].Columns)
            {
                // Hidden columns are skipped, as is Comments, whose sorting is also turned off.
                if (ultraColumn.Hidden)
                {
                    continue;
                }
                if (ultraColumn.Key.CompareTo(columnName) == 0)//Comments
                {
                    continue;
                }
                if (ultraColumn.Key.CompareTo(columnKey) == 0)
                {
                    continue;
                }
                string caption = ultraColumn.Header.Caption;
                columnNames.Add(caption);
                // Keeps the combo on the column used by the current filter after a reload. For
                // example, when columnNameFilter is "state", the column whose mapped field is
                // "state" has its caption selected.
                if (columnConvertDictionary.ContainsKey(ultraColumn.Key))
                {
                    //Pull-in the column name when it was clicked at the column title
                    if (columnConvertDictionary[ultraColumn.Key] == columnNameFilter.ToLower())
                    {
                        filterControl.ColumnComboSelectedItem = caption;
                    }
                }
                if (ultraColumn.Key.CompareTo(started) == 0 || ultraColumn.Key.CompareTo(finished) == 0)
                {
                    dateTimeNames.Add(caption);
                }
            }
            // The date-time captions are set before the combo is filled, and columnNameFilter is
            // passed in lower case.
            filterControl.DateTimeColumnKeys = dateTimeNames;
            filterControl.PopulateColumnComboEditor(columnNames, columnNameFilter.ToLower());
        }

        private String GetDefaultFilter()
        {
            // The default is a "started on or after midnight today" filter. The control's text,
            // its operator and columnNameFilter are all set to match the returned string.
            string currentDate = DateTime.Now.ToString("yyyy-MM-dd");
            //Use 12:00 AM as the default time
            filterControl.FilterDateTimeControlText = currentDate + " 12:00:00AM";
            filterControl.FilterLogicComboEditorValue = ">=";

            // Uses the activity table's Started column name in lower case as the server field.
            // With that name, the returned filter is "started >= :value".
            columnNameFilter = dataSource.ActivityTable.StartedColumn.ColumnName.ToLower();

            return String.Format(FilterTemplate, columnNameFilter, ">=");
        }

        private String GetCurrentFilter()
        {
            String filter;

            // Convert the Column Name
            columnNameFilter = ConvertColumnName(filterControl.FilterColumnComboEditorValue);

            // Get the Default filter string.
            if (String.CompareOrdinal(columnNameFilter, String.Empty) == 0)
            {
                return this.GetDefaultFilter();
            }

            String logicOperator = filterControl.FilterLogicComboEditorValue;
            // "><" is the filter control's between operator. Any other operator text is put into
            // the single template as-is.
            if (logicOperator == "><")
            {
                filter = String.Format(FilterIsBetweenTemplate, columnNameFilter);
            }
            else
            {
                filter = String.Format(FilterTemplate, columnNameFilter, logicOperator);
            }

            return filter;
        }

        private String ConvertColumnName(string filterValue)
        {
            String columnName = String.Empty;

            // Get Column Key
            string columnKey = string.Empty;
            // An empty caption returns String.Empty without a search.
            if (filterValue.CompareTo(String.Empty) != 0) 
            {
                foreach (UltraGridColumn ultraColumn in this.processFlowGrid.DisplayLayout.Bands[0].Columns)
                {
                    // Matches the caption against band-0 columns and takes the first hit. For
                    // example, the ProcessFlowID column's caption resolves through its key to
                    // "processFlowId". A caption not found leaves the key empty, which is not in
                    // the dictionary, so the result is empty.
                    if (ultraColumn.Header.Caption.CompareTo(filterValue) == 0)
                    {
                        columnKey = ultraColumn.Key;
                        break;
                    }
                }
                if (columnConvertDictionary.ContainsKey(columnKey))
                {
                    columnName = columnConvertDictionary[columnKey];
                }
            }
            return columnName;
        }

        private void ShowDetails()
        {
            // Requires the ExecutionDetails property to have been set, and opens details for the
            // flow ID found by GetColumnValue.
            this.executionDetails.Show(true, GetSelectProcessID());
        }

        /// <summary>
        /// Get the selected ProcessID
        /// </summary>
        private String GetSelectProcessID()
        {
            // The ID is read from the hidden ProcessID column, not from the ProcessNum column
            // shown under that caption.
            string columnName = dataSource.ProcessFlowTable.ProcessIDColumn.ColumnName;
            return GetColumnValue(columnName);
        }
        /// <summary>
        /// Get the value of the columns
        /// </summary>
        private String GetColumnValue(String columnName)
        {
            // The column is taken from band 0, so the row must be resolved to a flow row before
            // its cell is read.
            UltraGridColumn column = this.processFlowGrid.DisplayLayout.Bands[0].Columns[columnName];
            UltraGridRow row = this.processFlowGrid.DisplayLayout.ActiveRow;
            // With no active row, the first top-level row is used. When the grid is grouped, that
            // row is a group-by row, which the loop below turns into "0".
            if (row == null && this.processFlowGrid.Rows.Count > 0)
            { 
                row = this.processFlowGrid.Rows[0];
            }
            // An activity row reads the value from its flow row.
            if (row != null && row.ParentRow != null && !(row.ParentRow is UltraGridGroupByRow))
            {
                // Only one step up is taken, which is enough because activity rows sit directly
                // under flow rows.
                row = row.ParentRow;
            }
            // A group-by row has no flow cells; it stands for no flow.
            while (row is UltraGridGroupByRow)
            {
                row = row.ParentRow;
            }
            // "0" is returned when there are no rows or when only group-by rows were found.
            String value = "0";
            if (row != null)
            {
                value = row.Cells[column].Value.ToString();
            }
            return value;
        }
        /// <summary>
        /// Get the selected Processflow name
        /// </summary>
        private String GetSelectProcessflowName()
        {
            string columnName = dataSource.ProcessFlowTable.ProcessFlowIDColumn.ColumnName;
            return GetColumnValue(columnName);
        }

        #region delete/cancel process

        /// <summary>
        /// Delete the selected process flow.
        /// </summary>
        private void DeleteProcessFlowInstance()
        { 
            // Make sure the active row is part of the selection
            if (this.processFlowGrid.ActiveRow != null)
            {
                // Adding the active row to the selection means a right-click or the Delete key
                // acts on the row under focus even if it was never clicked.
                this.processFlowGrid.ActiveRow.Selected = true;
            }
            
            // The confirmation is asked only when something is selected. Answering No leaves the
            // grid untouched, with no reload.
            if (this.processFlowGrid.Selected.Rows.Count > 0 && MessageBox.Show(Elvizo.ESD.Common.Applications.Execution.Properties.Resources.DeleteProcessFlowMessage, Elvizo.ESD.Common.Applications.Execution.Properties.Resources.ExecutionHistoryString, MessageButtons.YesNo) == MessageResult.Yes)
            
            {
                Cursor cursor = this.Cursor;
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    string processIDColumnName = dataSource.ProcessFlowTable.ProcessIDColumn.ColumnName;
                    UltraGridColumn instanceIDcol = this.processFlowGrid.DisplayLayout.Bands[0].Columns[processIDColumnName];
                    string tState = dataSource.ProcessFlowTable.StateColumn.ColumnName;
                    UltraGridColumn tStateCol = this.processFlowGrid.DisplayLayout.Bands[0].Columns[tState];
                    foreach (UltraGridRow row in this.processFlowGrid.Selected.Rows)
                    {
                        UltraGridRow aRow = row;

                        // Activity rows are replaced by their flow row, so selecting a flow
                        // together with one of its activities calls delete twice for the same ID.
                        if (aRow.Band.Key.CompareTo(this.processFlowGrid.DisplayLayout.Bands[0].Key) != 0)
                        {
                            aRow = row.ParentRow;
                        }

                        // Flows not in a finished state are skipped without a message. An
                        // exception from the model ends the loop, so later rows are not deleted,
                        // but the grid is still reloaded.
                        string status = Convert.ToString(aRow.Cells[tStateCol].Value);
                        if (status == CANCELLED //canceled
                            | status == FAILED //failed
                            | status == SUCCEEDED)// succeeded
                        {
                            string id = Convert.ToString(aRow.Cells[instanceIDcol].Value);
                            if(id != null)
                            {
                                executionHistoryModel.DeleteProcessFlowInstance(id);            
                            }
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Delete process flow failed", ex);
                    MessageBox.ShowError(Elvizo.ESD.Common.Applications.Execution.Properties.Resources.DeleteProcessFlowFailedString, ex);
                }
                finally
                {
                    this.RefreshGrid();
                    this.Cursor = cursor;
                }
            }
        }

        private void ShowException(Exception ex, string message, string title)
        {
            // The specific message, with a question icon, is shown only when the inner exception's
            // text names IllegalArgumentException or IllegalStateException. Every other case gets
            // the generic command-failed error along with the exception.
            if (ex.InnerException != null && NormalException(ex.InnerException))
            {
                MessageBox.Show(message, title, MessageButtons.OK, MessageIcon.Question);
            }
            else
            {
                MessageBox.ShowError(Elvizo.ESD.Common.Applications.Execution.Properties.Resources.CommandFailedString, ex);
            }
        }

        private bool NormalException(Exception e)
        {
            bool isNormal = false;
            // Null counts as not normal. Otherwise the check is a substring search in the message
            // text, not a type test.
            if (e == null)
            {
                return isNormal; // not normal exception
            }

            // IllegalArgumentException, IllegalStateException
            if (e.Message.IndexOf("IllegalArgumentException") > -1
                || e.Message.IndexOf("IllegalStateException") > -1)
            {
                isNormal = true;
            }

            return isNormal;
        }

        #endregion

        /// <summary>
        /// Gets the order(s) this grid is currently sorted by.
        /// </summary>
        private ESDSortOrder[] GetOrders()
        {

            ColumnsCollection columns = this.processFlowGrid.DisplayLayout.Bands[0].Columns;

            // Null is returned only when band 0 has no columns. When no column is sorted, the
            // result is an empty array.
            if (columns == null || columns.Count == 0)
            {
                return null;
            }

            List<ESDSortOrder> sortOrders = new List<ESDSortOrder>();
            foreach (UltraGridColumn column in columns)
            {
                // The order follows the column collection, not the order in which the user sorted.
                // Comments never appears because its sort indicator is disabled.
                if ((column.SortIndicator == SortIndicator.Ascending || column.SortIndicator == SortIndicator.Descending))
                {
                    bool sortAscending = column.SortIndicator == SortIndicator.Ascending;
                    string sortColumnName = GetDatabaseField(column);
                    ESDSortOrder order = new ESDSortOrder()
                    {
                        field = sortColumnName,
                        ascending = sortAscending
                    };
                    sortOrders.Add(order);
                }
            }
            return sortOrders.ToArray();
        }

        private string GetDatabaseField(UltraGridColumn sortedColumn)
        {
            // Resolves the header caption to the server field through ConvertColumnName. A sorted
            // column with no dictionary entry is sent with an empty field name.
            return ConvertColumnName(sortedColumn.Header.Caption);
        }

        private void RefreshSort()
        {
            this.processFlowGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(false);
        }

        #region Export

        private void exportButton_Click(object sender, EventArgs e)
        {
            // The name, extension, filter and title come from resources, and the dialog starts in
            // the user's Personal (Documents) folder.
            SaveFileDialog saveAsExcel = new SaveFileDialog()
                                             {
                                                 AddExtension = true,
                                                 CheckFileExists = false,
                                                 DefaultExt = Elvizo.ESD.Common.Applications.Execution.Properties.Resources.DefaultExportExtension,
                                                 FileName = Elvizo.ESD.Common.Applications.Execution.Properties.Resources.DefaultExportProcessFlowFileName,
                                                 Filter = Elvizo.ESD.Common.Applications.Execution.Properties.Resources.ExportFilter,
                                                 FilterIndex = 1,
                                                 InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                                 RestoreDirectory = true,
                                                 ShowHelp = false,
                                                 Title = Elvizo.ESD.Common.Applications.Execution.Properties.Resources.ExportDialogTitle       
                                             };
            if (saveAsExcel.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = Path.GetFullPath(saveAsExcel.FileName);
                this.Export(filename);
            }
        }

        private void Export(string fullFilename)
        {
            // The exporter writes the grid as it is laid out, which covers only the rows of the
            // current page.
            this.ultraGridExcelExporter1.Export(this.processFlowGrid, fullFilename);
        }

        #endregion


        private void OnBeforeColumnChooserDisplayed(object sender, BeforeColumnChooserDisplayedEventArgs e)
        {
            // Makes each column chooser dialog dispose itself when closed, rather than staying in
            // memory.
            e.Dialog.DisposeOnClose = Infragistics.Win.DefaultableBoolean.True;
        }

        private void ProcessFlowHistoryControl_Load(object sender, EventArgs e)
        {
            // Starts the timer on first load. The first tick reads the model, so LoadData is
            // expected before the first interval ends.
            OnActive();
        }

        private void ProcessFlowHistoryControl_SizeChanged(object sender, EventArgs e)
        {
            // Re-docks the navigator whenever the control is resized, as the constructor does once
            // at startup.
            this.navigationControlFlows.AdjustDockingPosition(this.navigationControlFlows.Width);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button detailButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Panel filterPanel;
        private Infragistics.Win.UltraWinGrid.UltraGrid processFlowGrid;
        /// <summary>
        /// The designer sets 30000 ms; LoadData replaces this with the EXECUTION_TIMEOUT setting.
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button exportButton;
        private Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter ultraGridExcelExporter1;
        /// <summary>
        /// Supplies ItemsPerPage and ActivePage for paging and receives TotalItems from
        /// LoadProcessFlowData.
        /// </summary>
        private PageNavigator navigationControlFlows;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the timer and the Excel exporter created with it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code. The navigator starts on page 1 with 25 items per page.
        /// HeaderClickAction is set to SortMulti here but replaced by SortSingle in
        /// InitializeLayout. OutlookGroupBy view lets users create the group-by rows that
        /// GetColumnValue and EnableProcessFlowControlsForActiveRow step over.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessFlowHistoryControl));
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            this.detailButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.filterPanel = new System.Windows.Forms.Panel();
            this.processFlowGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.exportButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.navigationControlFlows = new PageNavigator();
            this.ultraGridExcelExporter1 = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.processFlowGrid)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailButton
            // 
            resources.ApplyResources(this.detailButton, "detailButton");
            this.detailButton.Name = "detailButton";
            this.detailButton.Click += new System.EventHandler(this.detailButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // deleteButton
            // 
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // filterPanel
            // 
            resources.ApplyResources(this.filterPanel, "filterPanel");
            this.filterPanel.Name = "filterPanel";
            // 
            // processFlowGrid
            // 
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            resources.ApplyResources(appearance13.FontData, "appearance13.FontData");
            resources.ApplyResources(appearance13, "appearance13");
            appearance13.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Appearance = appearance13;
            this.processFlowGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.processFlowGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance14.FontData, "appearance14.FontData");
            resources.ApplyResources(appearance14, "appearance14");
            appearance14.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.GroupByBox.Appearance = appearance14;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance15.FontData, "appearance15.FontData");
            resources.ApplyResources(appearance15, "appearance15");
            appearance15.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
            this.processFlowGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance16.BackColor2 = System.Drawing.SystemColors.Control;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance16.FontData, "appearance16.FontData");
            resources.ApplyResources(appearance16, "appearance16");
            appearance16.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
            this.processFlowGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.processFlowGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance17.FontData, "appearance17.FontData");
            resources.ApplyResources(appearance17, "appearance17");
            appearance17.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Override.ActiveCellAppearance = appearance17;
            appearance18.BackColor = System.Drawing.SystemColors.Highlight;
            appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
            resources.ApplyResources(appearance18.FontData, "appearance18.FontData");
            resources.ApplyResources(appearance18, "appearance18");
            appearance18.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Override.ActiveRowAppearance = appearance18;
            this.processFlowGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.processFlowGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance19.FontData, "appearance19.FontData");
            resources.ApplyResources(appearance19, "appearance19");
            appearance19.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Override.CardAreaAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            resources.ApplyResources(appearance20.FontData, "appearance20.FontData");
            resources.ApplyResources(appearance20, "appearance20");
            appearance20.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Override.CellAppearance = appearance20;
            this.processFlowGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.processFlowGrid.DisplayLayout.Override.CellPadding = 0;
            appearance21.BackColor = System.Drawing.SystemColors.Control;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance21.FontData, "appearance21.FontData");
            resources.ApplyResources(appearance21, "appearance21");
            appearance21.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Override.GroupByRowAppearance = appearance21;
            this.processFlowGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.processFlowGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.Color.Silver;
            resources.ApplyResources(appearance23.FontData, "appearance23.FontData");
            resources.ApplyResources(appearance23, "appearance23");
            appearance23.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Override.RowAppearance = appearance23;
            this.processFlowGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.processFlowGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(appearance24.FontData, "appearance24.FontData");
            resources.ApplyResources(appearance24, "appearance24");
            appearance24.ForceApplyResources = "FontData|";
            this.processFlowGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.processFlowGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.processFlowGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.processFlowGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            resources.ApplyResources(this.processFlowGrid, "processFlowGrid");
            this.processFlowGrid.Name = "processFlowGrid";
            this.processFlowGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.processFlowGrid_InitializeLayout);
            this.processFlowGrid.AfterRowActivate += new System.EventHandler(this.processFlowGrid_AfterRowActivate);
            this.processFlowGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.processFlowGrid_AfterSelectChange);
            this.processFlowGrid.BeforeColumnChooserDisplayed += new Infragistics.Win.UltraWinGrid.BeforeColumnChooserDisplayedEventHandler(this.OnBeforeColumnChooserDisplayed);
            this.processFlowGrid.VisibleChanged += new System.EventHandler(this.processFlowGrid_VisibleChanged);
            this.processFlowGrid.DoubleClick += new System.EventHandler(this.processFlowGrid_DoubleClick);
            this.processFlowGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.processFlowGrid_KeyDown);
            this.processFlowGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.processFlowGrid_MouseDown);
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 30000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.filterPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.processFlowGrid, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.navigationControlFlows, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel2, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.detailButton);
            this.flowLayoutPanel1.Controls.Add(this.deleteButton);
            this.flowLayoutPanel1.Controls.Add(this.exportButton);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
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
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // navigationControlFlows
            // 
            this.navigationControlFlows.ActivePage = 1;
            resources.ApplyResources(this.navigationControlFlows, "navigationControlFlows");
            this.navigationControlFlows.ItemsPerPage = 25;
            this.navigationControlFlows.Name = "navigationControlFlows";
            this.navigationControlFlows.TotalItems = 0;
            // 
            // ProcessFlowHistoryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ProcessFlowHistoryControl";
            this.Load += new System.EventHandler(this.ProcessFlowHistoryControl_Load);
            this.SizeChanged += new System.EventHandler(this.ProcessFlowHistoryControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.processFlowGrid)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
