/*
 * Shows the kinds of change recorded for a dataflow as a sorted list of messages, and warns when
 * any of them is critical. Callers set DirtyType, a combination of ChangeTypes flags. Its setter
 * calls Refresh, which clears the list, adds one message for each flag present, and sorts the
 * list. If Exposure, Arrows or ArrowLabels is among the flags, Refresh also shows the
 * critical-change text. Every flag test goes through IsChangeType, a bitwise AND. The button opens
 * a modal dialog, built through the factory passed to the constructor, that lists the flows using
 * the one whose ID is in DataflowID.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI
{
    /// <summary>
    /// This editor view is used to display what types of changes have been made to a dataflow.
    /// </summary>
    [HelpTopic("Modify_a_Subflow.html")]
    [SuppressMessage("IXNEDEXRules.ESDCSharpRules", "ESDCSharp3002:UserControlsMustHaveControllerLogic", Justification = "Error Icon")]
    public class DataflowChangeListViewer : Elvizo.ESD.Controls.UserControl
    {
        #region log4net Declarations

        /// <summary>
        /// log4net object for logging output
        /// </summary>
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(typeof(UsedByViewer));

        #endregion

        /// <summary>
        /// Grid-backed list that Refresh empties and refills on every call; the designer settings
        /// make it a single-select list with no column headers, row selectors or delete.
        /// </summary>
        private Elvizo.ESD.Controls.ListBox resultsList;
        /// <summary>
        /// Spans both table columns on the top row; Refresh enlarges it and fills in the warning
        /// text only when a critical change is present.
        /// </summary>
        private Elvizo.ESD.Controls.Label errorLabel;
        private System.Windows.Forms.Button usedByButton;
        /// <summary>
        /// Kept for usedByButton_Click, which uses it to build the modal "used by" dialog each time
        /// the button is pressed.
        /// </summary>
        private readonly CommonEditorDialogFactory commonEditorDialogFactory;
        /// <summary>
        /// Backing field for DirtyType; its default value has no flag bits set, so a Refresh before
        /// any assignment leaves the list empty.
        /// </summary>
        private ChangeTypes dirtyType;
        private Elvizo.ESD.Controls.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Mediator for the current dataflow
        /// </summary>
        public Elvizo.ESD.ApplicationShell.Events.Framework.IEventMediator EventMediator { get; set; }
        /// <summary>
        /// ID of the dataflow being edited
        /// </summary>
        public string DataflowID { get; set; }

        /// <summary>
        /// Gets or sets the dirtyType of the dataflow being edited
        /// </summary>
        public ChangeTypes DirtyType
        {
            get
            {
                return this.dirtyType;
            }

            set
            {
                this.dirtyType = value;
                // Rebuilds the list at once so the display matches the flags just assigned;
                // Refresh uses resultsList, which exists only after InitializeComponent has run in
                // the constructor.
                this.Refresh();
            }
        }

        /// <summary>
        /// Override of the Control Refresh method.  This function will clear and refresh the grid with the
        /// dataflow changes.
        /// </summary>
        public override void Refresh()
        {
            // Starts from an empty list so flags cleared since the last call disappear; the tests
            // below are independent, so one pass can add several messages.
            resultsList.Clear();
            if (IsChangeType(ChangeTypes.DataflowChannel, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.DataflowChannelAddedOrRemoved);
            }
            if (IsChangeType(ChangeTypes.DataflowType, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.DataflowTypeChanged);
            }
            if (IsChangeType(ChangeTypes.Exposure, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.ExposureChanged);
            }
            if (IsChangeType(ChangeTypes.Links, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.LinksChanged);
            }
            if (IsChangeType(ChangeTypes.ObjectItem, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.ObjectAddedOrRemoved);
            }
            if (IsChangeType(ChangeTypes.ReportItem, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.ReportAddedOrRemoved);
            }
            if (IsChangeType(ChangeTypes.Renaming, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.ObjectRenamed);
            }
            if (IsChangeType(ChangeTypes.Properties, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.PropertiesChanged);
            }
            if (IsChangeType(ChangeTypes.ReportLines, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.ReportChanged);
            }
            // LocationsList shares the ReportChanged text with ReportLines, so when both flags are
            // set the same message is added twice.
            if (IsChangeType(ChangeTypes.LocationsList, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.ReportChanged);
            }
            if (IsChangeType(ChangeTypes.Arrows, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.InputOrOutputAddedOrRemoved);
            }
            if (IsChangeType(ChangeTypes.ArrowLabels, DirtyType))
            {
                resultsList.AddItem(CommonApplicationsDataflows.InputOrOutputLabelChanged);
            }
            // display error message if this is a critical change
            if (this.IsCriticalChange(DirtyType))
            {
                // Grows the label from its designer minimum of 430 x 32 to 454 x 50 before setting
                // the warning; for example, flags Links | Arrows add two messages and show this
                // warning, because Arrows is critical.
                this.errorLabel.MinimumSize = new System.Drawing.Size(
                    454,
                    50);
                this.errorLabel.Text = CommonApplicationsDataflows.CriticalChangeErrorText;
            }

            // Sorting last orders the messages by their text rather than by the order of the
            // checks above.
            resultsList.Sort(SortOrder.Ascending);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commonEditorDialogFactory">CommonEditorDialog factory</param>
        public DataflowChangeListViewer(
            CommonEditorDialogFactory commonEditorDialogFactory)
            : base()
        {
            this.commonEditorDialogFactory = commonEditorDialogFactory;
            // DataflowID starts empty rather than null, so the button handler passes an empty ID
            // to UsedByViewer if no caller ever sets it.
            this.DataflowID = String.Empty;

            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call and only when it is
            // non-null; a finalizer call skips it.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinGrid.UltraGridBand resultsList_Band_0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance resultsList_2b = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowChangeListViewer));
            this.resultsList = new Elvizo.ESD.Controls.ListBox();
            this.errorLabel = new Elvizo.ESD.Controls.Label();
            this.usedByButton = new System.Windows.Forms.Button();
            this.label1 = new Elvizo.ESD.Controls.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.resultsList)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // resultsList
            // 
            this.resultsList.AllowDrop = true;
            this.tableLayoutPanel1.SetColumnSpan(this.resultsList, 2);
            this.resultsList.DisplayGridLines = false;
            this.resultsList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            resultsList_Band_0.ColHeadersVisible = false;
            this.resultsList.DisplayLayout.BandsSerializer.Add(resultsList_Band_0);
            this.resultsList.DisplayLayout.MaxRowScrollRegions = 1;
            this.resultsList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.resultsList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.resultsList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            this.resultsList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resultsList_2b.BorderColor = System.Drawing.SystemColors.Window;
            this.resultsList.DisplayLayout.Override.RowAppearance = resultsList_2b;
            this.resultsList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.resultsList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.resultsList.DisplayLayout.Override.TipStyleCell = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            this.resultsList.DisplayLayout.Override.TipStyleScroll = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            this.resultsList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            resources.ApplyResources(this.resultsList, "resultsList");
            this.resultsList.Name = "resultsList";
            this.resultsList.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.resultsList.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // errorLabel
            // 
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.errorLabel, 2);
            this.errorLabel.MinimumSize = new System.Drawing.Size(
                430,
                32);
            this.errorLabel.Name = "errorLabel";
            // 
            // usedByButton
            // 
            resources.ApplyResources(this.usedByButton, "usedByButton");
            this.usedByButton.Name = "usedByButton";
            this.usedByButton.Click += new System.EventHandler(this.usedByButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.errorLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.resultsList, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.usedByButton, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // DataflowChangeListViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(
                490,
                275);
            this.Name = "DataflowChangeListViewer";
            ((System.ComponentModel.ISupportInitialize)(this.resultsList)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Returns true if passed in flowtype is a critical change
        /// </summary>
        /// <param name="changes">the change(s) made to a dataflow</param>
        /// <returns>true if if passed in flowtype is a critical change</returns>
        public bool IsCriticalChange(ChangeTypes changes)
        {
            // critical changes causes the warning message to be shown
            // changes: change to Exposure, Arrow, Arrow Label
            return (IsChangeType(ChangeTypes.Exposure, changes) ||
                IsChangeType(ChangeTypes.Arrows, changes) ||
                IsChangeType(ChangeTypes.ArrowLabels, changes));
        }

        /// <summary>
        /// Returns true if passed in flowtype is a properties change
        /// </summary>
        /// <param name="changes">the change(s) made to a dataflow</param>
        /// <returns>true if if passed in flowtype is a properties change</returns>
        public bool IsPropertiesChange(ChangeTypes changes)
        {
            // Uses the same bitwise test as Refresh, so it is true whenever Properties is among
            // the flags, whatever other flags are also set.
            return IsChangeType(ChangeTypes.Properties, changes);
        }

        /// <summary>
        /// Evaluates to true if the testType is in the list of dirtyType changes
        /// </summary>
        /// <param name="theDirtyType">List of change items</param>
        /// <param name="testType">Change item to evaluate for contains</param>
        /// <returns>true if testType is in list of change items</returns>
        private bool IsChangeType(ChangeTypes theDirtyType, ChangeTypes testType)
        {
            // The AND is symmetric, so argument order does not matter even though callers pass the
            // flag to check first; with flags Exposure | Links, checking Exposure gives a non-zero
            // result and returns true, while checking Arrows returns false.
            return ((theDirtyType & testType) != 0);
        }
        
        /// <summary>
        /// Opens dataflow used by dialog
        /// </summary>
        private void usedByButton_Click(object sender, EventArgs e)
        {
            // A new UsedByViewer is created on every click, so each dialog is initialised with the
            // DataflowID current at that moment.
            UsedByViewer viewer = new UsedByViewer();
            DataflowChangeListViewer.log.Debug("DataflowInUseViewer.usedByButton_Click(): " +
               "Attempting to get 'used by' flows for flow with name:" + this.DataflowID);
            viewer.Initialize(this.DataflowID);

            // ShowDialog blocks until the user closes the dialog with its Close button.
            this.commonEditorDialogFactory.CreateCommonEditorDialog(
                viewer,
                CommonApplicationsDataflows.UsedBy,
                EditorButtons.Close).ShowDialog();
        }
    }
}
