/*
 * Edits a ReportModel through a WinForms control with four parts: a checked list of the dataflow's
 * stages that can feed a deployed report, a connection choice for an embedded query, the report
 * format and a parameter grid. Initialize creates the control lazily through the Control property
 * and fills each part from the model. User edits only set Dirty; SaveChanges writes them back and
 * fires a ViewChangedEvent. Application events for save, revert and node add, remove, rename and
 * routing changes reach the view through its EventHelper and keep the stage list in step with the
 * dataflow. Saving a stage choice links the report and the chosen stage through a shared
 * TableSpace in the dataflow's ReportTableSpaceDictionary and sets the stage painter's Report
 * flag.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.CM;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Dataflows.Reports.Views
{
    /// <summary>
    /// Each instance has its own GUID ID, and save and revert events act only when they carry that
    /// ID.
    /// </summary>
    public class ReportView : IView, IDisposable
    {
        #region properties and member variables

        private static readonly ILog log = LogManager.GetLogger(typeof(ReportView));

        private bool readOnly = false;
        private ReportModel reportModel;
        private ReportControl reportControl;
        /// <summary>
        /// Created in the constructor and handed to eventHelper; each subscription routes one
        /// application event type to a handler below.
        /// </summary>
        private IEventSubscription[] eventSubscriptions;
        private EventHelper eventHelper;
        /// <summary>
        /// Snapshot of the dataflow's nodes, taken when the stage list is filled and taken again at
        /// save time.
        /// </summary>
        private IDataflowNode[] allStages;
        /// <summary>
        /// Created together with the control, so it stays null until Control has been read.
        /// </summary>
        private ParameterGridHelper parameterGridHelper;
        /// <summary>
        /// Name of the stage checked when the list was first filled, or null if none; Revert
        /// restores exactly this item, wherever the sorted list now holds it.
        /// </summary>
        private string orgCheckName;

        /// <summary>
        /// Forwards to the event helper; it reads null and ignores writes once Dispose has dropped
        /// the helper.
        /// </summary>
        public IEventMediator EventMediator
        {
            get
            {
                IEventMediator eventMediator = null;
                if (eventHelper != null)
                {
                    eventMediator = eventHelper.EventMediator;
                }
                return eventMediator;
            }
            set
            {
                if (eventHelper != null)
                {
                    eventHelper.EventMediator = value;
                }
            }
        }

        #endregion properties and member variables

        #region constructors

        /// <summary>
        /// Subscriptions are created here, before any model is known, so the node handlers check
        /// reportModel for null.
        /// </summary>
        public ReportView()
        {
            Dirty = false;
            IsShown = false;
            IsActive = false;

            ID = Guid.NewGuid().ToString();

            InitializeEventSubscriptions();
        }

        #endregion constructors

        #region implementation of IView

        public Control Control
        {
            // The control, the grid helper and the grid and button handlers are created once, on
            // the first read; every later read returns the same control.
            get
            {
                if (reportControl == null)
                {
                    reportControl = new ReportControl();

                    parameterGridHelper = new ParameterGridHelper(reportControl.GenericGrid);
                    reportControl.GenericGrid.InitializeLayout += OnGenericGridInitializeLayout;
                    reportControl.GenericGrid.InitializeRow += OnGenericGridInitializeRow;
                    reportControl.GenericGrid.CellChange += OnGenericGridCellChange;

                    reportControl.CheckAllButton.Click += OnCheckAllButtonClick;
                    reportControl.UnCheckAllButton.Click += OnUnCheckAllButtonClick;
                }

                return reportControl;
            }
        }

        public string ID { get; private set; }

        public bool Dirty { get; private set; }

        public bool IsReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                readOnly = value;

                // Reading Control builds the control if needed, so the enabled state is applied to
                // a new or an existing control.
                if (Control != null)
                {
                    reportControl.SetEnabled(!value);
                }
            }
        }

        public bool IsActive { get; set; }

        public bool IsShown { get; set; }

        public void Initialize(IModel model)
        {
            reportModel = model as ReportModel;
            // Order matters: InitializeReportFormat reads Control and so creates the control and
            // the grid helper that InitializeParameterGrid uses, and InitializeReportType works on
            // the reportControl field directly.
            InitializeReportFormat();
            InitializeParameterGrid();
            InitializeReportType();
            log.Debug("Initialized");
        }

        public void SaveChanges()
        {
            // Nothing is written back unless an edit marked the view dirty.
            if (Dirty)
            {
                // Only one of stage selection or connection is saved, following the same
                // report-type test InitializeReportType used; format and parameters are saved for
                // every type.
                if(reportModel.IsDeployedReport())
                {
                    SaveSelectedStage();
                }
                else if(reportModel.HasEmbeddedQuery)
                {
                    SaveSelectedConnection();
                }         
                SaveReportFormat();
                SaveGridParameters();
                // Dirty is cleared only when a helper exists to announce the change; without one
                // the view stays dirty.
                if (eventHelper != null)
                {
                    eventHelper.FireEvent(new ViewChangedEvent(ID));
                    Dirty = false;
                }
            }
        }

        public void Shutdown()
        {
            log.Debug("Shutdown");
        }

        /// <summary>
        /// Checks only the part that belongs to the report type: a deployed report needs a checked
        /// stage, and an embedded query that is switched on needs a selected connection. A failure
        /// is shown in an error message box before false is returned.
        /// </summary>
        public bool Validate()
        {
            bool result = true;
            String warningMessage = string.Empty;
        
            if (reportModel.IsDeployedReport())
            {
                if (reportControl.StageCheckedListBox.CheckedItems.Count == 0)
                {
                    result = false;
                    warningMessage = Properties.Dataflows.ReportMissingStageWarning;
                }
            }
            else if (reportModel.HasEmbeddedQuery)
            {
                if (reportControl.UseEmbeddedQuery && string.IsNullOrEmpty(reportControl.SelectedConnection))
                {
                    result = false;
                    warningMessage = Properties.Dataflows.ReportMissingConnectionWarning;
                }
            }
            if (!string.IsNullOrEmpty(warningMessage))
            {
                CM.MessageBox.Show(warningMessage,
                                Properties.Dataflows.ValidationErrors,
                                MessageButtons.OK,
                                MessageIcon.Error);
            }
            return result;
        }

        public void Revert()
        {
            if (reportModel == null)
            {
                return;
            }

            // The ItemCheck handler stays attached, so each SetItemChecked call below also passes
            // through it and marks the view dirty.
            if (reportModel.IsDeployedReport())
            {
                CheckedListBox.CheckedIndexCollection checkItems = reportControl.StageCheckedListBox.CheckedIndices;
                // The checked indices are copied to an array first, since unchecking items changes
                // the live collection being enumerated.
                foreach (int i in checkItems.Cast<int>().ToArray())
                {
                    reportControl.StageCheckedListBox.SetItemChecked(i, false);
                }

                // check the original stage
                int orgCheckIndex = (orgCheckName == null) ? -1 : reportControl.StageCheckedListBox.Items.IndexOf(orgCheckName);
                // If the recorded stage is no longer in the list, for example because it was
                // removed, nothing ends up checked.
                if (orgCheckIndex != -1)
                {
                    reportControl.StageCheckedListBox.SetItemChecked(orgCheckIndex, true);
                    reportControl.StageCheckedListBox.SelectedIndex = orgCheckIndex;
                }
            }
           
        }

        #endregion implementation of IView

        #region event handlers

        private void InitializeEventSubscriptions()
        {
            // Each subscription pairs one event type with the handler that receives it.
            eventSubscriptions = new IEventSubscription[]
                {
                    new EventSubscription(typeof(SaveViewEvent), OnSaveViewEvent),
                    new EventSubscription(typeof(RevertViewEvent), OnRevertViewEvent),
                    new EventSubscription(typeof(DataflowNodeAddedEvent), OnDataflowNodeAddedEvent),
                    new EventSubscription(typeof(DataflowNodeRemovedEvent), OnDataflowNodeRemovedEvent),
                    new EventSubscription(typeof(DataflowNodeRenamedEvent), OnDataflowNodeRenamedEvent),
                    new EventSubscription(typeof(DataflowNodeRoutingEvent), OnDataflowNodeRoutingEvent),
                };

            eventHelper = new EventHelper(eventSubscriptions);
        }

        // a save was requested; save the changes if the request is for this view
        private void OnSaveViewEvent(IApplicationEvent applicationEvent)
        {
            log.Debug("OnSaveViewEvent");
            SaveViewEvent saveViewEvent = applicationEvent as SaveViewEvent;
            // Only a save event whose ViewID equals this view's GUID is acted on; others are
            // ignored.
            if (saveViewEvent != null && saveViewEvent.ViewID == ID)
            {
                log.Debug(string.Format("Received save event. Saving... id = {0}", ID));
                SaveChanges();
            }
        }

        // a revert was requested; revert the changes if the request is for this view
        private void OnRevertViewEvent(IApplicationEvent applicationEvent)
        {
            RevertViewEvent revertViewEvent = applicationEvent as RevertViewEvent;
            if (revertViewEvent != null && revertViewEvent.ViewID == ID)
            {
                log.Debug(string.Format("Received revert event. Reverting... id = {0}", ID));

                Revert();
            }
        }

        // data flow node was deleted; need to remove node from the checked list box
        private void OnDataflowNodeRemovedEvent(IApplicationEvent applicationEvent)
        {
            if (reportModel == null)
            {
                return;
            }

            // The stage list is used only for deployed reports, so node events are ignored for
            // other report types.
            if (!reportModel.IsDeployedReport())
            {
                return;
            }

            DataflowNodeRemovedEvent dataflowNodeRemovedEvent = applicationEvent as DataflowNodeRemovedEvent;
            if (dataflowNodeRemovedEvent != null)
            {
                // A node that is not a Stage becomes null here and RemoveDataflowNode ignores it.
                var stageNode = dataflowNodeRemovedEvent.DataflowNode as Stage;
                RemoveDataflowNode(stageNode);
            }
        }

        // data flow node routing was changed. check the painter
        // if the stage is no longer marked as a report, clear its table space id
        // and remove it from the checked list box
        private void OnDataflowNodeRoutingEvent(IApplicationEvent applicationEvent)
        {
            if (reportModel == null)
            {
                return;
            }

            if (!reportModel.IsDeployedReport())
            {
                return;
            }
            DataflowNodeRoutingEvent dataflowNodeRoutingEvent = applicationEvent as DataflowNodeRoutingEvent;
            if (dataflowNodeRoutingEvent != null)
            {
                var stageNode = dataflowNodeRoutingEvent.DataflowNode as Stage;
                if (stageNode != null)
                {
                    var oldPainter = stageNode.StagePainter as StatusPainter;
                    // A stage whose status painter no longer marks it as a report is dropped from
                    // the list; if it also shares this report's tablespace, that link is broken
                    // first through ClearTablespaceId.
                    if (oldPainter != null && !oldPainter.Report)
                    {
                        if (reportModel != null)
                        {
                            // The link is cleared only when the stage's id is non-null and
                            // ordinally equal to the report's id.
                            if (stageNode.TablespaceId != null && string.CompareOrdinal(stageNode.TablespaceId, reportModel.TablespaceId) == 0)
                            {
                                ClearTablespaceId(stageNode);
                            }
                        }
                        else
                        {
                            stageNode.TablespaceId = null;
                        }
                        RemoveDataflowNode(stageNode);                     
                    }
                }
            }
        }

        private void RemoveDataflowNode(Stage stageNode)
        {
            if (stageNode != null)
            {
                // Reading Control makes sure the list exists even if the control has not been
                // built yet.
                var checkedListBox = ((ReportControl) Control).StageCheckedListBox;

                // Items are matched by stage name, the same text the list displays.
                if (checkedListBox.Items.Contains(stageNode.Name))
                {
                    checkedListBox.Items.Remove(stageNode.Name);
                }
            }
        }

        // data flow node has been added; need to add it to the checked list box
        private void OnDataflowNodeAddedEvent(IApplicationEvent applicationEvent)
        {
            // if no report model yet, take no action
            if (reportModel == null)
            {
                return;
            }

            if (!reportModel.IsDeployedReport())
            {
                return;
            }

            DataflowNodeAddedEvent dataflowNodeAddedEvent = applicationEvent as DataflowNodeAddedEvent;
            if (dataflowNodeAddedEvent == null)
            {
                return;
            }

            if (reportModel == null)
            {
                return;
            }

            if (reportModel.Dataflow == null)
            {
                return;
            }

            if (reportModel.Dataflow.Structure == null)
            {
                return;
            }

            // A node that is not contained in this report's dataflow is ignored.
            if (reportModel.Dataflow.Contains(dataflowNodeAddedEvent.DataflowNode))
            {
                // Adds the stage as a new item or updates the check state of an item with the same
                // name; stages that fail IsReportStage are skipped.
                InitializeStageCheckedListboxItem(dataflowNodeAddedEvent.DataflowNode);
            }
        }

        // data flow node has been renamed; need to modify the items in the list box as well
        private void OnDataflowNodeRenamedEvent(IApplicationEvent applicationEvent)
        {

            if (reportModel == null)
            {
                return;
            }

            if (!reportModel.IsDeployedReport())
            {
                return;
            }

            DataflowNodeRenamedEvent dataflowNodeRenamedEvent = applicationEvent as DataflowNodeRenamedEvent;
            if (dataflowNodeRenamedEvent != null)
            {
                var reportControl = Control as ReportControl;
                if (reportControl != null)
                {
                    var checkedListBox = reportControl.StageCheckedListBox;
                    if (checkedListBox != null && checkedListBox.Items != null && checkedListBox.Items.Contains(dataflowNodeRenamedEvent.OldName))
                    {
                        // The renamed item is removed and added again, so it takes its sorted place
                        // under the new name while keeping its check state.
                        int oldIndex = checkedListBox.Items.IndexOf(dataflowNodeRenamedEvent.OldName);
                        CheckState originalCheckState = checkedListBox.GetItemCheckState(oldIndex);
                        checkedListBox.Items.Remove(dataflowNodeRenamedEvent.OldName);
                        checkedListBox.Items.Add(dataflowNodeRenamedEvent.NewName, originalCheckState);
                        // Keeps Revert pointing at the same stage after its rename.
                        if (dataflowNodeRenamedEvent.OldName == orgCheckName)
                        {
                            orgCheckName = dataflowNodeRenamedEvent.NewName;
                        }
                    }
                }
            }
        }

        // set dirty bit if a checkbox was checked or unchecked
        private void OnStageCheckedListBoxItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the clicked item's state changes, so unchecking every checked
            // item here leaves at most the clicked item checked afterwards, which keeps the list
            // single-select. Example: with B checked, clicking A unchecks B here and then A
            // becomes checked; clicking the checked B unchecks it here, and it stays unchecked,
            // leaving nothing checked.
            Dirty = true;

            CheckedListBox.CheckedIndexCollection indices = reportControl.StageCheckedListBox.CheckedIndices;

            // remove the event listener temporarily
            reportControl.StageCheckedListBox.ItemCheck -= OnStageCheckedListBoxItemCheck;

            // uncheck all the check items
            foreach (int index in indices.Cast<int>().ToArray())
            {
                reportControl.StageCheckedListBox.SetItemChecked(index, false);
            }

            // add it back again the event listener
            reportControl.StageCheckedListBox.ItemCheck += OnStageCheckedListBoxItemCheck;
        }

        // the report format combo box was modified; update our model
        private void OnReportFormatChanged(object sender, EventArgs e)
        {
            Dirty = true;
        }

        private void OnUseDataflowOptionChanged(object sender, EventArgs e)
        {
            // Switching the option on puts the default format back into the combo box, which also
            // raises TextChanged and so OnReportFormatChanged; switching it off leaves the text as
            // it is.
            if (reportControl.UseDataflowOptionCheckBox.Checked)
            {
                reportControl.ReportFormatComboBox.Text = reportModel.DefaultReportFormat;
            }
            Dirty = true;
        }

        // initialize the parameter field column properties
        private void OnGenericGridInitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            parameterGridHelper.InitializeLayout(e.Layout.Bands[0]);
        }

        // initialize the text for the use_default column and the checkbox values
        private void OnGenericGridInitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            parameterGridHelper.InitializeRow(e.Row);
        }

        // set dirty bit if a grid cell is changed
        private void OnGenericGridCellChange(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            Dirty = true;

            parameterGridHelper.ChangeCell(e.Cell);
        }

        // Check all the use_default checkbox columns
        private void OnCheckAllButtonClick(object sender, EventArgs e)
        {
            Dirty = true;

            parameterGridHelper.CheckAllUseDefaults();
        }

        // Uncheck all the use_default checkboxes
        private void OnUnCheckAllButtonClick(object sender, EventArgs e)
        {
            Dirty = true;

            parameterGridHelper.UncheckAllUseDefaults();
        }

        private void InitializeParameterGrid()
        {
            parameterGridHelper.InitializeParameterGrid(reportModel);
        }

        private void InitializeReportFormat()
        {
            string formatType = string.Empty;
            // A null ReportFormat means the default format is in use; the flag set here tells
            // SaveReportFormat to store null again in that case.
            if (reportModel.ReportFormat != null)
            {
                formatType = reportModel.ReportFormat;
                ((ReportControl)Control).IsDefaultReportFormat = false;
            }
            else
            {
                formatType = reportModel.DefaultReportFormat;
                ((ReportControl)Control).IsDefaultReportFormat = true;
            }
            ((ReportControl)Control).ReportFormatComboBox.Text = formatType;
            // The handlers are attached only after the initial text is set, so filling the combo
            // box does not mark the view dirty.
            reportControl.ReportFormatComboBox.TextChanged += OnReportFormatChanged;
            reportControl.UseDataflowOptionCheckBox.CheckedChanged += OnUseDataflowOptionChanged;
        }

        private void InitializeReportType()
        {
            // The first SetTabVisible flag is set only for deployed reports and the second only
            // for reports with an embedded query; any other report gets both flags false.
            if (reportModel.IsDeployedReport())
            {
                reportControl.SetTabVisible(true, false);
                InitializeStageCheckedListbox();
            }
            else if (reportModel.HasEmbeddedQuery)
            {
                reportControl.SetTabVisible(false, true);
                reportControl.UseEmbeddedQuery = reportModel.UseEmbeddedQuery;               
                reportControl.InitializeConnections(reportModel.GetConnectionNames, reportModel.DataSourceConnectionName);
                // If the control ends up selecting a different connection than the one stored in
                // the model, the view starts dirty, so the next save stores the selection that is
                // shown.
                if (reportControl.SelectedConnection != reportModel.DataSourceConnectionName)
                {
                    Dirty = true;
                }
                // Handlers are attached after the initial values are set, so the setup itself does
                // not mark the view dirty.
                reportControl.ConnectionComboBox.SelectedIndexChanged += OnConnectionComboBoxSelectedIndexChanged;
                reportControl.UseEmbeddedQueryCheckBox.CheckedChanged += OnUseEmbeddedQueryCheckBoxCheckedChanged;
            }
            else
            {
                reportControl.SetTabVisible(false, false);
            }
        }

        private void OnUseEmbeddedQueryCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            Dirty = true;
            reportControl.InitializeConnectionOpion();
        }
        private void OnConnectionComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            Dirty = true;          
        }

        private void InitializeStageCheckedListbox()
        {
            // This snapshot is refreshed by SaveSelectedStage before saving, so stages added
            // afterwards through the added event are included then.
            allStages = reportModel.Dataflow.Structure.Nodes;
            // The handler is detached while items are added with their initial check states, so
            // filling the list neither sets Dirty nor unchecks other items.
            reportControl.StageCheckedListBox.ItemCheck -= OnStageCheckedListBoxItemCheck;

            foreach (IDataflowNode node in allStages)
            {
                InitializeStageCheckedListboxItem(node);
            }

            CheckedListBox stageCheckedListBox = reportControl.StageCheckedListBox;

            if (stageCheckedListBox.CheckedIndices.Count == 0)
            {
                orgCheckName = null;
            }
            else
            {
                // Because checking is single-select, the first checked item is the only one.
                orgCheckName = (string)stageCheckedListBox.CheckedItems[0];
            }

            // establish the event listener after initializing the check boxes
            reportControl.StageCheckedListBox.ItemCheck += OnStageCheckedListBoxItemCheck;
        }

        private void InitializeStageCheckedListboxItem(IDataflowNode dataflowNode)
        {
            var stage = dataflowNode as Stage;
            // Only stages whose descriptor lists every table the report needs are offered.
            if (stage != null && IsReportStage(stage))
            {
                // Both ids are registered in the dataflow's tablespace dictionary before the
                // comparison below, so an existing link between stage and report is present in the
                // dictionary once the list is built.
                if (stage.TablespaceId != null)
                {
                    AddStageTableSpaceId(stage);
                }
                if (reportModel.TablespaceId != null)
                {
                    AddReportTableSpaceId();
                }
                var itemList = ((ReportControl)Control).StageCheckedListBox;
                // An item starts checked only when the stage and the report carry the same
                // tablespace id, compared ordinally; a null on either side leaves it unchecked.
                bool isCheckItem = stage.TablespaceId != null && reportModel.TablespaceId != null && string.CompareOrdinal(stage.TablespaceId, reportModel.TablespaceId) == 0;

                // A stage whose name is already listed is not added twice; only its check state is
                // refreshed.
                if (!itemList.Items.Contains(stage.Name))
                {
                    itemList.Items.Add(stage.Name, isCheckItem);
                }
                else
                {
                    int index = itemList.Items.IndexOf(stage.Name);
                    itemList.SetItemChecked(index, isCheckItem);
                }
            }
        }

        /// <summary>
        /// Returns true when the stage's descriptor lists every table in the report's Tablenames,
        /// and false when the stage lists no tables at all. Example: report tables {A, B} against
        /// stage tables {A, B, C} gives true, and against {A} gives false. An empty Tablenames
        /// array gives true for any stage that has a table list.
        /// </summary>
        private bool IsReportStage(Stage stage)
        {
            bool result = true;
            string[] stageTablenames = stage.StageMetadata.StageInfo.Descriptor.tablenames;
            if (stageTablenames == null)
            {
                result = false;
            }
            else
            {
                foreach (String tablename in reportModel.Tablenames)
                {
                    if (!IsTableExisting(tablename, stageTablenames))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Linear search that stops at the first name whose comparison returns 0.
        /// </summary>
        private bool IsTableExisting(String tableName, String[] stageTablenames)
        {
            bool result = false;
            foreach (String stageTable in stageTablenames)
            {
                if (stageTable.CompareTo(tableName) == 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        
        private void SaveSelectedConnection()
        {
            // Stores both the embedded-query switch and the chosen connection, even when the
            // switch is off.
            reportModel.UseEmbeddedQuery = reportControl.UseEmbeddedQuery;
            reportModel.DataSourceConnectionName = reportControl.SelectedConnection;
        }

        private void SaveGridParameters()
        {
            parameterGridHelper.SaveParameterGrid();
        }

        private void SaveReportFormat()
        {
            // When the default format is in use, ReportFormat goes back to null so
            // InitializeReportFormat will again show DefaultReportFormat; otherwise the combo text
            // is stored when it differs.
            if (!reportControl.IsDefaultReportFormat)
            {
                String format = reportControl.ReportFormatComboBox.Text;
                if (reportModel.ReportFormat == null || reportModel.ReportFormat.CompareTo(format) != 0)
                {
                    reportModel.ReportFormat = format;
                }
            }
            else
            {
                reportModel.ReportFormat = null;
            }
        }

        // save all the checked items as reports in the data flow which is opened in the drawing canvas
        private void SaveSelectedStage()
        {
            // Runs two passes over a fresh node snapshot: first, unchecked stages that still share
            // the report's tablespace are released, then each checked stage is linked. Releasing
            // first matters because ClearTablespaceId sets the report's id to null, which lets
            // SetTableSpaceId link the newly checked stage. Example: stage A shares id T with the
            // report and the user checks B instead. Pass one removes the report from T and, if T
            // has no report left, clears A's id and its Report flag. Pass two finds B and the
            // report without ids and gives them a new shared TableSpace.
            CheckedListBox.CheckedItemCollection checkedItems = reportControl.StageCheckedListBox.CheckedItems;
            allStages = reportModel.Dataflow.Structure.Nodes;

            foreach (IDataflowNode dataflowNode in allStages)
            {
                var stageNode = dataflowNode as Stage;
                if (stageNode != null && !checkedItems.Contains(stageNode.Name))
                {
                    if(stageNode.TablespaceId != null && reportModel.TablespaceId != null && stageNode.TablespaceId.CompareTo(reportModel.TablespaceId) == 0)
                    {
                        // ClearTablespaceId returns false only when the stage was detached, so
                        // only then is its painter switched off and a StagePainterChangedEvent
                        // fired.
                        if(!ClearTablespaceId(stageNode))
                        {
                            var statusPainter = stageNode.StagePainter as StatusPainter;
                            if (statusPainter != null)
                            {
                                statusPainter.Report = false;
                                eventHelper.FireEvent(new StagePainterChangedEvent(stageNode));
                            }
                        }
                    }
                }
            }

            foreach (IDataflowNode dataflowNode in allStages)
            {
                var stageNode = dataflowNode as Stage;
                if (stageNode != null && checkedItems.Contains(stageNode.Name))
                {
                    SetTableSpaceId(stageNode);

                    var statusPainter = stageNode.StagePainter as StatusPainter;
                    // The painter event is fired only when the Report flag actually changes.
                    if (statusPainter != null && !statusPainter.Report)
                    {
                        statusPainter.Report = true;
                        eventHelper.FireEvent(new StagePainterChangedEvent(stageNode));
                    }
                }
            }
        }

        private void AddStageTableSpaceId(Stage stageNode)
        {
            // Entries are keyed by tablespace id; an unknown id gets a new TableSpace holding this
            // stage, otherwise the stage is added to the existing entry.
            HybridDictionary reportTableSpaceDictionary = reportModel.Dataflow.ReportTableSpaceDictionary;
            TableSpace tableSpace = null;

            if (!reportTableSpaceDictionary.Contains(stageNode.TablespaceId))
            {
                tableSpace = new TableSpace();
                tableSpace.TablespaceId = stageNode.TablespaceId;
                tableSpace.AddStage(stageNode);
                reportTableSpaceDictionary.Add(stageNode.TablespaceId, tableSpace);
            }
            else
            {
                tableSpace = reportTableSpaceDictionary[stageNode.TablespaceId] as TableSpace;
                if (tableSpace != null)
                {
                    tableSpace.AddStage(stageNode);
                }
            }
        }

        private void AddReportTableSpaceId()
        {
            // Works like AddStageTableSpaceId but registers this report under the report's own
            // tablespace id.
            HybridDictionary reportTableSpaceDictionary = reportModel.Dataflow.ReportTableSpaceDictionary;
            TableSpace tableSpace = null;

            if (!reportTableSpaceDictionary.Contains(reportModel.TablespaceId))
            {
                tableSpace = new TableSpace();
                tableSpace.TablespaceId = reportModel.TablespaceId;
                tableSpace.AddReport(reportModel);
                reportTableSpaceDictionary.Add(reportModel.TablespaceId, tableSpace);
            }
            else
            {
                tableSpace = reportTableSpaceDictionary[reportModel.TablespaceId] as TableSpace;
                if (tableSpace != null)
                {
                    tableSpace.AddReport(reportModel);
                }
            }
        }

        private void SetTableSpaceId(Stage stageNode)
        {
            // Links a checked stage and the report through one TableSpace. When neither has an id,
            // a new TableSpace is created for both and added to the dictionary. When only one has
            // an id, the other joins that TableSpace. When both already have one, nothing is
            // reassigned and an error is logged.
            if (stageNode.TablespaceId == null)
            {
                if (reportModel.TablespaceId == null)
                {
                    TableSpace tableSpace = new TableSpace();
                    SetTablespaceIDForStage(stageNode, tableSpace);
                    SetTablespaceIDForReport(tableSpace);
                    // The dictionary key is read after both calls, from the id the new TableSpace
                    // carries.
                    reportModel.Dataflow.ReportTableSpaceDictionary.Add(tableSpace.TablespaceId, tableSpace);
                }
                else
                {
                    // If the report's id is not in the dictionary the lookup yields null, and
                    // SetTablespaceIDForStage then does nothing.
                    TableSpace tableSpace = reportModel.Dataflow.ReportTableSpaceDictionary[reportModel.TablespaceId] as TableSpace;
                    SetTablespaceIDForStage(stageNode, tableSpace);
                }
            }
            else
            {
                if (reportModel.TablespaceId == null)
                {
                    // A stage id that is missing from the dictionary yields null, and the report
                    // then stays without an id.
                    TableSpace tableSpace = reportModel.Dataflow.ReportTableSpaceDictionary[stageNode.TablespaceId] as TableSpace;
                    SetTablespaceIDForReport(tableSpace);
                }
                else
                {
                    log.Error("Table space id is conflict between stage and report.");
                }
            }
        }

        private void SetTablespaceIDForStage(Stage stageNode, TableSpace tableSpace)
        {
            if (tableSpace != null)
            {
                tableSpace.AddStage(stageNode);
                if (stageNode != null)
                {
                    stageNode.TablespaceId = tableSpace.TablespaceId;
                }
            }
        }
        private void SetTablespaceIDForReport(TableSpace tableSpace)
        {
            if (tableSpace != null)
            {
                tableSpace.AddReport(reportModel);
                if (reportModel != null)
                {
                    reportModel.TablespaceId = tableSpace.TablespaceId;
                }
            }
        }

        private bool ClearTablespaceId(Stage stageNode)
        {
            // Removes this report from the TableSpace under the stage's id and clears the report's
            // id. When no report remains there, the stage is detached too and false is returned.
            // True means another report still holds the stage or no TableSpace was found. The
            // dictionary entry is dropped once it holds neither reports nor stages.
            bool stageReferenced = true;
            var tableSpace = reportModel.Dataflow.ReportTableSpaceDictionary[stageNode.TablespaceId] as TableSpace;
            if (tableSpace != null)
            {
                tableSpace.RemoveReport(reportModel);
                reportModel.TablespaceId = null;
                if (!tableSpace.HasReport())
                {
                    stageNode.TablespaceId = null;
                    tableSpace.RemoveStage(stageNode);
                    stageReferenced = false;
                }
                if (!tableSpace.HasReport() && !tableSpace.HasStage())
                {
                    reportModel.Dataflow.ReportTableSpaceDictionary.Remove(tableSpace.TablespaceId);
                }
            }
            return stageReferenced;
        }

        #endregion event handlers

        public void Dispose()
        {
            // Detaches every handler the view attached to the control and then disposes it; this
            // step is skipped if the control was never built or is already disposed. The model,
            // the event helper and the other references are dropped afterwards.
            if (reportControl != null && !reportControl.IsDisposed)
            {
                reportControl.GenericGrid.InitializeLayout -= OnGenericGridInitializeLayout;
                reportControl.GenericGrid.InitializeRow -= OnGenericGridInitializeRow;
                reportControl.GenericGrid.CellChange -= OnGenericGridCellChange;

                reportControl.CheckAllButton.Click -= OnCheckAllButtonClick;
                reportControl.UnCheckAllButton.Click -= OnUnCheckAllButtonClick;

                reportControl.StageCheckedListBox.ItemCheck -= OnStageCheckedListBoxItemCheck;
                reportControl.ReportFormatComboBox.TextChanged -= OnReportFormatChanged;
                reportControl.UseDataflowOptionCheckBox.CheckedChanged -= OnUseDataflowOptionChanged;
                reportControl.ConnectionComboBox.SelectedIndexChanged -= OnConnectionComboBoxSelectedIndexChanged;
                reportControl.UseEmbeddedQueryCheckBox.CheckedChanged -= OnUseEmbeddedQueryCheckBoxCheckedChanged;
                reportControl.Dispose();
                reportControl = null;
            }
            if (reportModel != null)
            {
                reportModel = null;
            }
            if (eventHelper != null)
            {
                eventHelper.Dispose();
                eventHelper.EventMediator = null;
                eventHelper = null;
            }
            parameterGridHelper = null;
            allStages = null;
        }
    }
}
