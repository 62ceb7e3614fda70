/*
 * A WinForms user control that edits report settings: the output format, whether snapshots are
 * stored, and the archiving options (overwrite, archive folder and file-naming template). Refresh
 * copies a ReportConfiguration into the controls and keeps a reference to it as the baseline. The
 * Is...Dirty checks compare the current control values against that stored baseline, and Save
 * writes the control values into whichever configuration it is given. The three naming-template
 * checkboxes are stored as a bitmask of NamingTemplate flags. The Browse button and
 * ValidateUserInput both work through the default file server connection returned by the shared
 * file server service, and Refresh must run before any dirty check because those checks read the
 * stored configuration.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Elvizo.ESD.Controls.FileBrowser;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Services;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Utilities.I18N;
using log4net;

namespace Elvizo.ESD.Dataflows.Options.Reports
{
    /// <summary>
    /// Hosted inside an options page, which supplies HasModifyPermission and then drives it through
    /// Refresh, the dirty checks, ValidateUserInput and Save.
    /// </summary>
    public class ReportsArchiveControl : Controls.UserControl
    {
	    /// <summary>
	    /// Used only to record the exception message when the archive path lookup fails during
	    /// validation.
	    /// </summary>
	    private static readonly ILog log = LogManager.GetLogger(typeof(ReportsArchiveControl));
        #region Constants
        /// <summary>
        /// ACL entity type passed with the default file server connection name when checking Browse
        /// permission.
        /// </summary>
        private const string EntityType = "Resource Connection.File Server Connection";

        // Resource Strings
        private const string reportOutputFormatString = "ReportOutputFormat";
        /// <summary>
        /// Each of these constants is a resource key read by GetString, not display text, so it
        /// must match the resource entry exactly as written.
        /// </summary>
        private const string storeReportSnapshortString = "StoreReportSnapshort";
        private const string archiveLocationString = "ArchiveLocation";
        private const string browseString = "Browse";
        private const string archiveReportsString = "ArchiveReports";
        private const string archiveOptionsString = "ArchiveOptions";
        private const string overwriteExistingReportsString = "OverwriteExistingReports";
        private const string namingTemplateString = "NamingTemplate";
        /// <summary>
        /// The source checkbox label is looked up under this key.
        /// </summary>
        private const string sourceString = "JobID";
        private const string stageString = "Stage";
        private const string dateString = "Date";
        private const string exampleString = "Example";
        
        // Archive Data Validation Erorr Messages 
        private const string VALIDATE_ARCHIVE_LOCATION = "ValidateArchiveLocation";
        private const string PATH_NOT_EXIST = "PathNotFound";

        #endregion

        #region Fields

        /// <summary>
        /// Supplies the localized label texts and the validation messages.
        /// </summary>
        private LocalResourceManager locResourceManager = new LocalResourceManager();

        /// <summary>
        /// Baseline set by Refresh and read by every dirty check; Save writes to its own parameter,
        /// which need not be this object.
        /// </summary>
        private ReportConfiguration reportConfig;

        /// <summary>
        ///  the dialog is designed to browse remote file/directory. 
        /// </summary>       
        private OpenFileForm openDialog;

        #endregion

		#region Properties

        /// <summary>
        /// Read by Refresh and by the archive checkbox handler to decide which controls are
        /// enabled, so it must be set before Refresh is called.
        /// </summary>
        public bool HasModifyPermission { get; set; }

        // Report Format
        public string ReportFormat
        {
            get
            {
                return reportFormatComboBox.Text;
            }
            set
            {
                reportFormatComboBox.Text = value;
            }
        }

        public bool IsStoreSnapshot
        {
            get
            {
                return storeSnapshotCheckBox.Checked;
            }
            set
            {
                storeSnapshotCheckBox.Checked = value;
            }
        }

        public bool IsArchiveReports
        {
            get
            {
                return archiveReportsCheckBox.Checked;
            }
            set
            {
                archiveReportsCheckBox.Checked = value;
            }
        }

        public bool IsOverwriteExistingFile
        {
            get
            {
                return overwriteCheckBox.Checked;
            }
            set
            {
                overwriteCheckBox.Checked = value;
            }
        }

        // Source Stage Date Options
        public bool IsSourceChecked
        {
            get
            {
                return sourceCheckBox.Checked;
            }
            set
            {
                sourceCheckBox.Checked = value;
            }
        }

        public bool IsStageChecked
        {
            get
            {
                return stageCheckBox.Checked;
            }
            set
            {
                stageCheckBox.Checked = value;
            }
        }

        public bool IsDateChecked
        {
            get
            {
                return dateCheckBox.Checked;
            }
            set
            {
                dateCheckBox.Checked = value;
            }
        }
        
        public string ArchiveLocation
        {
            get
            {
                return locationTextEditor.Text;
            }
            set
            {
                locationTextEditor.Text = value;
            }
        }

        /// <summary>
        /// These accessors expose the inner controls so the hosting page can work with them
        /// directly.
        /// </summary>
        public Controls.ComboBox ReportFormatComboBox
        {
            get { return reportFormatComboBox; }
        }

        public Controls.CheckBox StoreSnapshotCheckBox
        {
            get { return storeSnapshotCheckBox; }
        }

        public Controls.CheckBox ArchiveReportsCheckBox
        {
            get { return archiveReportsCheckBox; }
        }

        public Controls.CheckBox OverwriteCheckBox
        {
            get { return overwriteCheckBox; }
        }

        public Controls.CheckBox SourceCheckBox
        {
            get { return sourceCheckBox; }
        }

        public Controls.CheckBox StageCheckBox
        {
            get { return stageCheckBox; }
        }

        public Controls.CheckBox DateCheckBox
        {
            get { return dateCheckBox; }
        }

        public Controls.TextEditor LocationTextEditor
        {
            get { return locationTextEditor; }
        }

		#endregion

		#region Constructors

        /// <summary>
        /// InitializeComponent must run first because the later steps use the controls it creates.
        /// With the designer defaults (source, stage and date checked), the example label starts as
        /// CassReport_1_ValidateAddress1_ followed by today's short date.
        /// </summary>
        public ReportsArchiveControl()
        {
            InitializeComponent();

            InitializeResource();
            InitializeReportFormatComboBox();
            UpdateExampleName();
        }

        #endregion //Constructors

        #region IDispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here; the lazily created open dialog is not
            // added to it.
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion //IDispose

        #region Event Handlers

        /// <summary>
        /// All three naming checkboxes share the same reaction: the example file name is rebuilt
        /// from their current states.
        /// </summary>
        private void sourceCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateExampleName();
        }

        private void stageCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateExampleName();
        }

        private void dateCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateExampleName();
        }

        private void archiveReportsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Both permission and the checkbox are required. Without modify permission the archive
            // options stay disabled even when archiving is checked, so the user can see them but
            // not change them.
            reportArchivePanel.Enabled = archiveReportsCheckBox.Checked && HasModifyPermission;
            reportArchiveGroupLabel.Enabled = archiveReportsCheckBox.Checked && HasModifyPermission;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            // Browsing needs a default file server connection and Browse permission on it;
            // otherwise a warning is shown and the dialog is not opened.
            if (HasBrowseReadPermission())
            {
                ShowOpenFileForm();
            }
            else
            {
                MessageBox.Show(Properties.Resources.NoFileServerPermission, Properties.Resources.Warning);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the configuration as the new baseline for the dirty checks and loads its values
        /// into the controls.
        /// </summary>
        public void Refresh(ReportConfiguration reportConfig)
        {
            this.reportConfig = reportConfig;
            ReportFormat = reportConfig.defaultOutputFormat;
            IsStoreSnapshot = reportConfig.storeSnapshot;
            IsArchiveReports = reportConfig.archiveReport;

            // Archive details are loaded only when archiving is enabled. If it is not, the
            // overwrite, location and naming controls keep whatever they held before, either the
            // designer defaults or values from an earlier Refresh.
            if (reportConfig.archiveReport)
            {
                RefreshArchiveReports();
            }

            // Only the top-level controls are set here. The archive panel's state follows
            // archiveReportsCheckBox_CheckedChanged, called here since the setter fires it only on a change.
            reportFormatComboBox.Enabled = HasModifyPermission;
            StoreSnapshotCheckBox.Enabled = HasModifyPermission;
            ArchiveReportsCheckBox.Enabled = HasModifyPermission;
            // The handler is invoked directly because assigning IsArchiveReports raises
            // CheckedChanged only when the value actually changes.
            archiveReportsCheckBox_CheckedChanged(archiveReportsCheckBox, EventArgs.Empty);
        }

        /// <summary>
        /// Archive details are written only while archiving is checked. When it is unchecked, the
        /// target configuration keeps its previous overwrite, path and bitmask values.
        /// </summary>
        public void Save(ReportConfiguration reportConfig)
        {
            reportConfig.defaultOutputFormat = ReportFormat;
            reportConfig.storeSnapshot = IsStoreSnapshot;
            reportConfig.archiveReport = IsArchiveReports;

            if (IsArchiveReports)
            {
                SaveArchiveReportOptions(reportConfig);
            }
        }

        /// <summary>
        /// Stops at the first difference found. Archive sub-options are compared only while
        /// archiving is checked, which matches Save writing them only in that case, so edits to
        /// hidden archive fields do not count as changes.
        /// </summary>
        public bool IsReportOptionsDirty()
        {
            bool isDirty = false;

            if (IsReportFormatDirty())
            {
                isDirty = true;
            }
            else if (IsStoreSnapshotDirty())
            {
                isDirty = true;
            }
            else if (IsArchiveReportsDirty())
            {
                isDirty = true;
            }
            else if (archiveReportsCheckBox.Checked)
            {
                if (IsOverwriteExistingFileDirty())
                {
                    isDirty = true;
                }
                else if (IsArchiveLocationDirty())
                {
                    isDirty = true;
                }
                else if (IsSourceDirty())
                {
                    isDirty = true;
                }
                else if (IsDateDirty())
                {
                    isDirty = true;
                }
                else if (IsStageDirty())
                {
                    isDirty = true;
                }
            }

            return isDirty;
        }

        public bool IsReportFormatDirty()
        {
            bool isDirty = false;

            // Any non-zero comparison result counts as a change. A null defaultOutputFormat
            // compares as different from any non-null text.
            if (ReportFormat.CompareTo(reportConfig.defaultOutputFormat) != 0)
            {
                isDirty = true;
            }

            return isDirty;
        }

        
        public bool IsStoreSnapshotDirty()
        {
            bool isDirty = false;

            if (IsStoreSnapshot != reportConfig.storeSnapshot)
            {
                isDirty = true;
            }

            return isDirty;
        }

        public bool IsArchiveReportsDirty()
        {
            bool isDirty = false;

            if (IsArchiveReports != reportConfig.archiveReport)
            {
                isDirty = true;
            }

            return isDirty;
        }

        public bool IsOverwriteExistingFileDirty()
        {
            bool isDirty = false;

            if (IsOverwriteExistingFile != reportConfig.archiveOverwriteExisting)
            {
                isDirty = true;
            }

            return isDirty;
        }

        public bool IsArchiveLocationDirty()
        {
            bool isDirty = false;

            // A null archivePath in the configuration compares as different from the text box
            // content, so the location reports dirty.
            if (ArchiveLocation.CompareTo(reportConfig.archivePath) != 0)
            {
                isDirty = true;
            }

            return isDirty;
        }

        public bool IsStageDirty()
        {
            bool isDirty = false;
            bool stage = false;
            // Do not do a fixed flag here.  True could mean something else in the future
            if ((reportConfig.archiveOutputFilenameTemplateBitmask & (int)NamingTemplate.STAGE) == (int)NamingTemplate.STAGE)
            {
                stage = true;
            }

            if (IsStageChecked != stage)
            {
                isDirty = true;
            }

            return isDirty;
        }

        public bool IsSourceDirty()
        {
            bool isDirty = false;
            bool source = false;
            // Do not do a fixed flag here.  True could mean something else in the future
            if ((reportConfig.archiveOutputFilenameTemplateBitmask & (int)NamingTemplate.SOURCE) == (int)NamingTemplate.SOURCE)
            {
                source = true;
            }

            if (IsSourceChecked != source)
            {
                isDirty = true;
            }

            return isDirty;
        }
        
        public bool IsDateDirty()
        {
            bool isDirty = false;
            bool date = false;
            // Do not do a fixed flag here.  True could mean something else in the future
            if ((reportConfig.archiveOutputFilenameTemplateBitmask & (int)NamingTemplate.DATE) == (int)NamingTemplate.DATE)
            {
                date = true;
            }

            if (IsDateChecked != date)
            {
                isDirty = true;
            }

            return isDirty;
        }

        /// <summary>
        /// Returns the list of localized error messages; an empty collection means the input is
        /// acceptable. Only the archive location is checked, and only while archiving is enabled.
        /// </summary>
        public StringCollection ValidateUserInput()
        {
            StringCollection sc = new StringCollection();

            if (IsArchiveReports)
            {
                // Archive Location
                string field = GetString(VALIDATE_ARCHIVE_LOCATION);
                // An empty location adds just the archive-location message, without a server
                // lookup.
                if (ArchiveLocation.Length == 0)
                {
                    sc.Add(field);
                }
                else
                {
                    bool pathExists = true;
                    try
                    {
                        // now only MFG knows the root of File server, so we can't use IDirectoryService  
                        IFileServerService fileServerService = FileServerServiceFactory.Instance.FileServerService;
                        FileServerConnection connection = fileServerService.GetDefaultFileServerConnection();
                        if (connection != null)
                        {
                            fileServerService.FindDirectoryItems(connection.Name, locationTextEditor.Text, "");
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(e.Message);
                        pathExists = false;
                    }
                    finally
                    {
                        if (pathExists == false)
                        {
                            // The two localized strings are joined directly, with no separator
                            // added between them.
                            sc.Add(GetString(PATH_NOT_EXIST) + field);
                        }
                    }
                }
            }

            return sc;
        }

		#endregion

		#region Private Methods

        /// <summary>
        /// Each NamingTemplate flag is tested on its own, so any combination of the three
        /// checkboxes can be restored. Setting them raises CheckedChanged, which refreshes the
        /// example name.
        /// </summary>
        private void RefreshArchiveReports()
        {
            IsOverwriteExistingFile = reportConfig.archiveOverwriteExisting;
            ArchiveLocation = reportConfig.archivePath;

            int bitMask = reportConfig.archiveOutputFilenameTemplateBitmask;
            if ((bitMask & (int)NamingTemplate.DATE) == (int)NamingTemplate.DATE)
            {
                IsDateChecked = true;
            }
            else
            {
                IsDateChecked = false;
            }

            if ((bitMask & (int)NamingTemplate.SOURCE) == (int)NamingTemplate.SOURCE)
            {
                IsSourceChecked = true;
            }
            else
            {
                IsSourceChecked = false;
            }
            
            if ((bitMask & (int)NamingTemplate.STAGE) == (int)NamingTemplate.STAGE)
            {
                IsStageChecked = true;
            }
            else
            {
                IsStageChecked = false;
            }
        }

        /// <summary>
        /// The mask starts from zero, so unchecked options are cleared. For example, date and stage
        /// checked gives DATE | STAGE. Any other bits in the earlier mask are not carried over.
        /// </summary>
        private void SaveArchiveReportOptions(ReportConfiguration reportConfig)
        {
            reportConfig.archiveOverwriteExisting = IsOverwriteExistingFile;
            reportConfig.archivePath = ArchiveLocation;

            int bitMask = 0;

            if (IsDateChecked)
            {
                bitMask |= (int)NamingTemplate.DATE;
            }

            if (IsSourceChecked)
            {
                bitMask |= (int)NamingTemplate.SOURCE;
            }

            if (IsStageChecked)
            {
                bitMask |= (int)NamingTemplate.STAGE;
            }

            reportConfig.archiveOutputFilenameTemplateBitmask = bitMask;
        }

        /// <summary>
        /// Falls back to an empty string when the resource manager is null, so labels become blank
        /// instead of throwing.
        /// </summary>
        private string GetString(string name)
        {
            string ret = string.Empty;

            if (locResourceManager != null)
            {
                ret = locResourceManager.GetString(name);
            }

            return ret;
        }

        /// <summary>
        /// Runs after InitializeComponent, so these localized texts replace any text that
        /// ApplyResources set on the same controls.
        /// </summary>
        private void InitializeResource()
        {
            reportOutputFormatLabel.Text = GetString(reportOutputFormatString);
            storeSnapshotCheckBox.Text = GetString(storeReportSnapshortString);
            archiveReportsCheckBox.Text = GetString(archiveReportsString);
            reportArchiveGroupLabel.Text = GetString(archiveOptionsString);
            overwriteCheckBox.Text = GetString(overwriteExistingReportsString);
            namingTemplateGroupBox.Text = GetString(namingTemplateString);
            sourceCheckBox.Text = GetString(sourceString);
            stageCheckBox.Text = GetString(stageString);
            dateCheckBox.Text = GetString(dateString);
            exampleLabel.Text = GetString(exampleString);
            archiveLocationLabel.Text = GetString(archiveLocationString);
            browseButton.Text = GetString(browseString);
        }

        /// <summary>
        /// Offers a fixed list of three formats. html is shown until Refresh replaces it with the
        /// configured format.
        /// </summary>
        private void InitializeReportFormatComboBox()
        {
            reportFormatComboBox.AddItem("html");
            reportFormatComboBox.AddItem("pdf");
            reportFormatComboBox.AddItem("txt");
            reportFormatComboBox.Text = "html";
        }

        /// <summary>
        /// Builds a sample name from fixed sample values, not from real job data. Example: with
        /// source and date checked and stage unchecked, the result is CassReport_1_ followed by
        /// today's short date in the current culture.
        /// </summary>
        private void UpdateExampleName()
        {
            string name = "CassReport";

            if (sourceCheckBox.Checked)
            {
                name += "_1";
            }

            if (stageCheckBox.Checked)
            {
                name += "_ValidateAddress1";
            }

            if (dateCheckBox.Checked)
            {
                name += "_" + DateTime.Today.Date.ToShortDateString();
            }

            example.Text = name;
        }

        /// <summary>
        /// The dialog is created once and reused on later clicks. Each time it opens at the current
        /// text box path. Only on OK is the text box replaced with the formatted path of the chosen
        /// location; cancelling leaves it unchanged.
        /// </summary>
        private void ShowOpenFileForm()
        {
            if (openDialog == null)
            {
                openDialog = new OpenFileForm();
                openDialog.OpenOrSaveMode = OpenOrSaveType.OpenDirectory;

                ArrayList placeList = new ArrayList();
                placeList.Add(new EnterpriseServerRemoteFilePlace(FileServerServiceFactory.Instance.FileServerService));

                // Converts the list into a typed IPlace array, which is what the dialog's Places
                // property takes.
                IPlace[] places = placeList.ToArray(typeof(IPlace)) as IPlace[];
                openDialog.Places = places;
            }

            openDialog.Path = locationTextEditor.Text;

            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                locationTextEditor.Text = PathFormatter.FormatFullPath(openDialog.CurrentPlace.CurrentLocationDescriptor);
            }
        }
        /// <summary>
        /// Returns null when the service has no default file server connection.
        /// </summary>
        private static string GetDefaultFileServerName()
        {
            string name = null;

            FileServerConnection connection = FileServerServiceFactory.Instance.FileServerService.GetDefaultFileServerConnection();
            if (connection != null)
            {
                name = connection.Name;
            }

            return name;
        }
        private static bool HasPermission(string id, string type, int permission)
        {
            return ServiceFacade.Instance.AclService.HasPermission(id, type, permission);
        }
        /// <summary>
        /// Returns false without querying the ACL service when there is no default connection.
        /// </summary>
        private static bool HasBrowseReadPermission()
        {
            string id = GetDefaultFileServerName();
            return (id != null && HasPermission(id, EntityType, (int)DataflowEntityPermissions.Browse));
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// Designer-created controls. The naming checkboxes and reportArchivePanel are nested
        /// inside the layout panels, so enabling the panel also affects them.
        /// </summary>
        private Controls.BevelLabel reportArchiveGroupLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label archiveLocationLabel;
        private Controls.TextEditor locationTextEditor;
        private Controls.Button browseButton;
        private System.Windows.Forms.Label exampleLabel;
        private Controls.CheckBox dateCheckBox;
        private Controls.CheckBox sourceCheckBox;
        private System.Windows.Forms.Label example;
        private Controls.CheckBox overwriteCheckBox;
        private Controls.CheckBox storeSnapshotCheckBox;
        private Controls.Panel reportArchivePanel;
        private System.Windows.Forms.GroupBox namingTemplateGroupBox;
        private Controls.CheckBox archiveReportsCheckBox;
        private System.Windows.Forms.Label reportOutputFormatLabel;
        private Controls.ComboBox reportFormatComboBox;
        private Controls.CheckBox stageCheckBox;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel3;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
	        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportsArchiveControl));
	        Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
	        Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
	        Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
	        this.archiveLocationLabel = new System.Windows.Forms.Label();
	        this.locationTextEditor = new Elvizo.ESD.Controls.TextEditor();
	        this.browseButton = new Elvizo.ESD.Controls.Button();
	        this.overwriteCheckBox = new Elvizo.ESD.Controls.CheckBox();
	        this.example = new System.Windows.Forms.Label();
	        this.exampleLabel = new System.Windows.Forms.Label();
	        this.sourceCheckBox = new Elvizo.ESD.Controls.CheckBox();
	        this.dateCheckBox = new Elvizo.ESD.Controls.CheckBox();
	        this.storeSnapshotCheckBox = new Elvizo.ESD.Controls.CheckBox();
	        this.archiveReportsCheckBox = new Elvizo.ESD.Controls.CheckBox();
	        this.reportArchivePanel = new Elvizo.ESD.Controls.Panel();
	        this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
	        this.namingTemplateGroupBox = new System.Windows.Forms.GroupBox();
	        this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
	        this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
	        this.stageCheckBox = new Elvizo.ESD.Controls.CheckBox();
	        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
	        this.reportFormatComboBox = new Elvizo.ESD.Controls.ComboBox();
	        this.reportArchiveGroupLabel = new Elvizo.ESD.Controls.BevelLabel();
	        this.reportOutputFormatLabel = new System.Windows.Forms.Label();
	        ((System.ComponentModel.ISupportInitialize)(this.locationTextEditor)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.overwriteCheckBox)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.sourceCheckBox)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.dateCheckBox)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.storeSnapshotCheckBox)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.archiveReportsCheckBox)).BeginInit();
	        this.reportArchivePanel.SuspendLayout();
	        this.tableLayoutPanel2.SuspendLayout();
	        this.namingTemplateGroupBox.SuspendLayout();
	        this.tableLayoutPanel4.SuspendLayout();
	        this.tableLayoutPanel3.SuspendLayout();
	        ((System.ComponentModel.ISupportInitialize)(this.stageCheckBox)).BeginInit();
	        this.tableLayoutPanel1.SuspendLayout();
	        ((System.ComponentModel.ISupportInitialize)(this.reportFormatComboBox)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
	        this.SuspendLayout();
	        // 
	        // archiveLocationLabel
	        // 
	        resources.ApplyResources(this.archiveLocationLabel, "archiveLocationLabel");
	        this.archiveLocationLabel.Name = "archiveLocationLabel";
	        // 
	        // locationTextEditor
	        // 
	        this.tableLayoutPanel2.SetColumnSpan(this.locationTextEditor, 2);
	        resources.ApplyResources(this.locationTextEditor, "locationTextEditor");
	        this.locationTextEditor.Name = "locationTextEditor";
	        this.locationTextEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.locationTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        // 
	        // browseButton
	        // 
	        resources.ApplyResources(this.browseButton, "browseButton");
	        this.browseButton.MinimumSize = new System.Drawing.Size(75, 24);
	        this.browseButton.Name = "browseButton";
	        this.browseButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.browseButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;
	        this.browseButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
	        // 
	        // overwriteCheckBox
	        // 
	        resources.ApplyResources(this.overwriteCheckBox, "overwriteCheckBox");
	        this.tableLayoutPanel2.SetColumnSpan(this.overwriteCheckBox, 2);
	        this.overwriteCheckBox.Name = "overwriteCheckBox";
	        this.overwriteCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.overwriteCheckBox.UseMnemonics = true;
	        this.overwriteCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        // 
	        // example
	        // 
	        resources.ApplyResources(this.example, "example");
	        this.example.MinimumSize = new System.Drawing.Size(300, 23);
	        this.example.Name = "example";
	        // 
	        // exampleLabel
	        // 
	        resources.ApplyResources(this.exampleLabel, "exampleLabel");
	        this.exampleLabel.MinimumSize = new System.Drawing.Size(67, 23);
	        this.exampleLabel.Name = "exampleLabel";
	        // 
	        // sourceCheckBox
	        // 
	        resources.ApplyResources(this.sourceCheckBox, "sourceCheckBox");
	        this.sourceCheckBox.Checked = true;
	        this.sourceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
	        this.sourceCheckBox.Name = "sourceCheckBox";
	        this.sourceCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.sourceCheckBox.UseMnemonics = true;
	        this.sourceCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        this.sourceCheckBox.CheckedChanged += new System.EventHandler(this.sourceCheckBox_CheckedChanged);
	        // 
	        // dateCheckBox
	        // 
	        resources.ApplyResources(this.dateCheckBox, "dateCheckBox");
	        this.dateCheckBox.Checked = true;
	        this.dateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
	        this.dateCheckBox.Name = "dateCheckBox";
	        this.dateCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.dateCheckBox.UseMnemonics = true;
	        this.dateCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        this.dateCheckBox.CheckedChanged += new System.EventHandler(this.dateCheckBox_CheckedChanged);
	        // 
	        // storeSnapshotCheckBox
	        // 
	        resources.ApplyResources(this.storeSnapshotCheckBox, "storeSnapshotCheckBox");
	        this.storeSnapshotCheckBox.Name = "storeSnapshotCheckBox";
	        this.storeSnapshotCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.storeSnapshotCheckBox.UseMnemonics = true;
	        this.storeSnapshotCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        // 
	        // archiveReportsCheckBox
	        // 
	        resources.ApplyResources(this.archiveReportsCheckBox, "archiveReportsCheckBox");
	        this.tableLayoutPanel1.SetColumnSpan(this.archiveReportsCheckBox, 2);
	        this.archiveReportsCheckBox.Name = "archiveReportsCheckBox";
	        this.archiveReportsCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.archiveReportsCheckBox.UseMnemonics = true;
	        this.archiveReportsCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        this.archiveReportsCheckBox.CheckedChanged += new System.EventHandler(this.archiveReportsCheckBox_CheckedChanged);
	        // 
	        // reportArchivePanel
	        // 
	        resources.ApplyResources(this.reportArchivePanel, "reportArchivePanel");
	        this.tableLayoutPanel1.SetColumnSpan(this.reportArchivePanel, 2);
	        this.reportArchivePanel.Controls.Add(this.tableLayoutPanel2);
	        this.reportArchivePanel.Name = "reportArchivePanel";
	        // 
	        // tableLayoutPanel2
	        // 
	        resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
	        this.tableLayoutPanel2.Controls.Add(this.overwriteCheckBox, 0, 0);
	        this.tableLayoutPanel2.Controls.Add(this.locationTextEditor, 0, 3);
	        this.tableLayoutPanel2.Controls.Add(this.namingTemplateGroupBox, 0, 1);
	        this.tableLayoutPanel2.Controls.Add(this.browseButton, 1, 2);
	        this.tableLayoutPanel2.Controls.Add(this.archiveLocationLabel, 0, 2);
	        this.tableLayoutPanel2.Name = "tableLayoutPanel2";
	        // 
	        // namingTemplateGroupBox
	        // 
	        resources.ApplyResources(this.namingTemplateGroupBox, "namingTemplateGroupBox");
	        this.tableLayoutPanel2.SetColumnSpan(this.namingTemplateGroupBox, 2);
	        this.namingTemplateGroupBox.Controls.Add(this.tableLayoutPanel4);
	        this.namingTemplateGroupBox.Name = "namingTemplateGroupBox";
	        this.namingTemplateGroupBox.TabStop = false;
	        // 
	        // tableLayoutPanel4
	        // 
	        resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
	        this.tableLayoutPanel4.Controls.Add(this.example, 1, 1);
	        this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel3, 0, 0);
	        this.tableLayoutPanel4.Controls.Add(this.exampleLabel, 0, 1);
	        this.tableLayoutPanel4.Name = "tableLayoutPanel4";
	        // 
	        // tableLayoutPanel3
	        // 
	        resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
	        this.tableLayoutPanel4.SetColumnSpan(this.tableLayoutPanel3, 2);
	        this.tableLayoutPanel3.Controls.Add(this.dateCheckBox, 2, 0);
	        this.tableLayoutPanel3.Controls.Add(this.stageCheckBox, 1, 0);
	        this.tableLayoutPanel3.Controls.Add(this.sourceCheckBox, 0, 0);
	        this.tableLayoutPanel3.Name = "tableLayoutPanel3";
	        // 
	        // stageCheckBox
	        // 
	        resources.ApplyResources(this.stageCheckBox, "stageCheckBox");
	        this.stageCheckBox.Checked = true;
	        this.stageCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
	        this.stageCheckBox.Name = "stageCheckBox";
	        this.stageCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.stageCheckBox.UseMnemonics = true;
	        this.stageCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        this.stageCheckBox.CheckedChanged += new System.EventHandler(this.stageCheckBox_CheckedChanged);
	        // 
	        // tableLayoutPanel1
	        // 
	        resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
	        this.tableLayoutPanel1.Controls.Add(this.reportFormatComboBox, 1, 0);
	        this.tableLayoutPanel1.Controls.Add(this.reportArchivePanel, 0, 4);
	        this.tableLayoutPanel1.Controls.Add(this.reportArchiveGroupLabel, 0, 3);
	        this.tableLayoutPanel1.Controls.Add(this.reportOutputFormatLabel, 0, 0);
	        this.tableLayoutPanel1.Controls.Add(this.storeSnapshotCheckBox, 0, 1);
	        this.tableLayoutPanel1.Controls.Add(this.archiveReportsCheckBox, 0, 2);
	        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
	        // 
	        // reportFormatComboBox
	        // 
	        this.reportFormatComboBox.DisplayGridLines = false;
	        appearance1.BackColor = System.Drawing.SystemColors.Window;
	        this.reportFormatComboBox.DisplayLayout.Appearance = appearance1;
	        this.reportFormatComboBox.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
	        appearance5.BackColor = System.Drawing.SystemColors.Window;
	        this.reportFormatComboBox.DisplayLayout.Override.CellAppearance = appearance5;
	        appearance6.BorderColor = System.Drawing.SystemColors.Window;
	        this.reportFormatComboBox.DisplayLayout.Override.RowAppearance = appearance6;
	        this.reportFormatComboBox.DisplayLayout.Override.TipStyleCell = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
	        this.reportFormatComboBox.DisplayLayout.Override.TipStyleScroll = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
	        resources.ApplyResources(this.reportFormatComboBox, "reportFormatComboBox");
	        this.reportFormatComboBox.Name = "reportFormatComboBox";
	        this.reportFormatComboBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
	        this.reportFormatComboBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
	        // 
	        // reportArchiveGroupLabel
	        // 
	        this.tableLayoutPanel1.SetColumnSpan(this.reportArchiveGroupLabel, 2);
	        resources.ApplyResources(this.reportArchiveGroupLabel, "reportArchiveGroupLabel");
	        this.reportArchiveGroupLabel.Name = "reportArchiveGroupLabel";
	        // 
	        // reportOutputFormatLabel
	        // 
	        resources.ApplyResources(this.reportOutputFormatLabel, "reportOutputFormatLabel");
	        this.reportOutputFormatLabel.MinimumSize = new System.Drawing.Size(120, 13);
	        this.reportOutputFormatLabel.Name = "reportOutputFormatLabel";
	        // 
	        // $this
	        // 
	        resources.ApplyResources(this, "$this");
	        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
	        this.BackColor = System.Drawing.Color.Transparent;
	        this.Controls.Add(this.tableLayoutPanel1);
	        this.Name = "ReportsArchiveControl";
	        ((System.ComponentModel.ISupportInitialize)(this.locationTextEditor)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.overwriteCheckBox)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.sourceCheckBox)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.dateCheckBox)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.storeSnapshotCheckBox)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.archiveReportsCheckBox)).EndInit();
	        this.reportArchivePanel.ResumeLayout(false);
	        this.reportArchivePanel.PerformLayout();
	        this.tableLayoutPanel2.ResumeLayout(false);
	        this.tableLayoutPanel2.PerformLayout();
	        this.namingTemplateGroupBox.ResumeLayout(false);
	        this.namingTemplateGroupBox.PerformLayout();
	        this.tableLayoutPanel4.ResumeLayout(false);
	        this.tableLayoutPanel4.PerformLayout();
	        this.tableLayoutPanel3.ResumeLayout(false);
	        this.tableLayoutPanel3.PerformLayout();
	        ((System.ComponentModel.ISupportInitialize)(this.stageCheckBox)).EndInit();
	        this.tableLayoutPanel1.ResumeLayout(false);
	        this.tableLayoutPanel1.PerformLayout();
	        ((System.ComponentModel.ISupportInitialize)(this.reportFormatComboBox)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
	        this.ResumeLayout(false);
	        this.PerformLayout();

        }
        #endregion

    }
}
