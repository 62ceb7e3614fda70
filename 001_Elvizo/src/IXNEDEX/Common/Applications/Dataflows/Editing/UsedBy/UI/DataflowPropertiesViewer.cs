/*
 * Displays a dataflow's version, creator, creation date, last modifier and modification date, with
 * the version editable. The values are plain properties set by the caller. The Load handler copies
 * them into the labels and the editor once, so they must be assigned before the control first
 * loads. The version flows both ways: Load writes Version into the text editor, and each edit
 * writes the editor text back into Version for callers to read. IsEditable switches whether that
 * editor accepts input.
 */
using System;
using System.Windows.Forms;
using log4net;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls;
using System.Diagnostics.CodeAnalysis;
using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI
{
    /// <summary>
    /// This editor view is used to display general properties about a dataflow.
    /// </summary>
    /// 
    [SuppressMessage("IXNEDEXRules.ESDCSharpRules", "ESDCSharp3002:UserControlsMustHaveControllerLogic", Justification = "due to skin methods")]
    public class DataflowPropertiesViewer : Elvizo.ESD.Controls.UserControl
    {
        private static readonly ILog log =
            log4net.LogManager.GetLogger(typeof(DataflowPropertiesViewer));

        /// <summary>
        /// Editor Service
        /// </summary>
        private IEventMediator eventMediator;

        /// <summary>
        /// Backing variable for property ModifiedBy
        /// </summary>
        private string _ModifiedBy = string.Empty;
        /// <summary>
        /// Backing variable for property CreatedBy
        /// </summary>
        private string _CreatedBy = string.Empty;
        /// <summary>
        /// These have no initialiser, so if the caller never sets them they stay DateTime.MinValue
        /// and Load shows that date.
        /// </summary>
        private DateTime _ModifiedDate;
        private DateTime _CreatedDate;
        /// <summary>
        /// Backing variable for property Version
        /// </summary>
        private string _Version = string.Empty;

        /// <summary>
        /// The layout is a five-row, two-column table with captions in column 0 and values in
        /// column 1: version on row 0, then created by, created date, modified by and modified
        /// date.
        /// </summary>
        private Elvizo.ESD.Controls.Label VersionLabel;
        private Elvizo.ESD.Controls.TextEditor VersionTextEditor;
        private Elvizo.ESD.Controls.Label CreatedByLabel;
        private Elvizo.ESD.Controls.Label ModifiedByLabel;
        private Elvizo.ESD.Controls.Label CreatedDateLabel;
        private Elvizo.ESD.Controls.Label ModifiedDateLabel;
        private Elvizo.ESD.Controls.Label ModifiedDateValueLabel;
        private Elvizo.ESD.Controls.Label ModifiedByValueLabel;
        private Elvizo.ESD.Controls.Label CreatedDateValueLabel;
        private Elvizo.ESD.Controls.Label CreatedByValueLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Exposes the editor service
        /// </summary>
        public ApplicationShell.Events.Framework.IEventMediator EventMediator
        {
            // The mediator is only stored and returned here; nothing in this control reads it.
            get
            {
                return this.eventMediator;
            }

            set
            {
                this.eventMediator = value;
            }
        }

        /// <summary>
        /// Gets or sets the ModifiedBy
        /// </summary>
        public string ModifiedBy
        {
            get
            {
                return _ModifiedBy;
            }

            set
            {
                _ModifiedBy = value;
            }
        }

        /// <summary>
        /// Gets or sets the ModifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return _ModifiedDate;
            }

            set
            {
                _ModifiedDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the CreatedBy
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return _CreatedBy;
            }

            set
            {
                _CreatedBy = value;
            }
        }

        /// <summary>
        /// Gets or sets the CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }

            set
            {
                _CreatedDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the Version
        /// </summary>
        public string Version
        {
            get
            {
                return _Version;
            }

            set
            {
                _Version = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DataflowPropertiesViewer()
            : base()
        {
            InitializeComponent();

            // Handlers are attached after InitializeComponent because VersionTextEditor does not
            // exist until it runs.
            this.Load += new EventHandler(DataflowPropertiesViewer_Load);
            VersionTextEditor.TextChanged += new EventHandler(VersionTextEditor_TextChanged);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowPropertiesViewer));
            this.VersionLabel = new Elvizo.ESD.Controls.Label();
            this.VersionTextEditor = new TextEditor();
            this.CreatedByLabel = new Elvizo.ESD.Controls.Label();
            this.ModifiedByLabel = new Elvizo.ESD.Controls.Label();
            this.CreatedDateLabel = new Elvizo.ESD.Controls.Label();
            this.ModifiedDateLabel = new Elvizo.ESD.Controls.Label();
            this.ModifiedDateValueLabel = new Elvizo.ESD.Controls.Label();
            this.ModifiedByValueLabel = new Elvizo.ESD.Controls.Label();
            this.CreatedDateValueLabel = new Elvizo.ESD.Controls.Label();
            this.CreatedByValueLabel = new Elvizo.ESD.Controls.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.VersionTextEditor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // VersionLabel
            // 
            resources.ApplyResources(this.VersionLabel, "VersionLabel");
            this.VersionLabel.MinimumSize = new System.Drawing.Size(
                85,
                19);
            this.VersionLabel.Name = "VersionLabel";
            // 
            // VersionTextEditor
            // 
            resources.ApplyResources(this.VersionTextEditor, "VersionTextEditor");
            this.VersionTextEditor.Name = "VersionTextEditor";
            this.VersionTextEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.VersionTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // CreatedByLabel
            // 
            resources.ApplyResources(this.CreatedByLabel, "CreatedByLabel");
            this.CreatedByLabel.MinimumSize = new System.Drawing.Size(
                0,
                21);
            this.CreatedByLabel.Name = "CreatedByLabel";
            // 
            // ModifiedByLabel
            // 
            resources.ApplyResources(this.ModifiedByLabel, "ModifiedByLabel");
            this.ModifiedByLabel.MinimumSize = new System.Drawing.Size(
                0,
                21);
            this.ModifiedByLabel.Name = "ModifiedByLabel";
            // 
            // CreatedDateLabel
            // 
            resources.ApplyResources(this.CreatedDateLabel, "CreatedDateLabel");
            this.CreatedDateLabel.MinimumSize = new System.Drawing.Size(
                0,
                21);
            this.CreatedDateLabel.Name = "CreatedDateLabel";
            // 
            // ModifiedDateLabel
            // 
            resources.ApplyResources(this.ModifiedDateLabel, "ModifiedDateLabel");
            this.ModifiedDateLabel.MinimumSize = new System.Drawing.Size(
                0,
                21);
            this.ModifiedDateLabel.Name = "ModifiedDateLabel";
            // 
            // ModifiedDateValueLabel
            // 
            resources.ApplyResources(this.ModifiedDateValueLabel, "ModifiedDateValueLabel");
            this.ModifiedDateValueLabel.MinimumSize = new System.Drawing.Size(
                0,
                19);
            this.ModifiedDateValueLabel.Name = "ModifiedDateValueLabel";
            // 
            // ModifiedByValueLabel
            // 
            resources.ApplyResources(this.ModifiedByValueLabel, "ModifiedByValueLabel");
            this.ModifiedByValueLabel.MinimumSize = new System.Drawing.Size(
                0,
                19);
            this.ModifiedByValueLabel.Name = "ModifiedByValueLabel";
            // 
            // CreatedDateValueLabel
            // 
            resources.ApplyResources(this.CreatedDateValueLabel, "CreatedDateValueLabel");
            this.CreatedDateValueLabel.MinimumSize = new System.Drawing.Size(
                0,
                19);
            this.CreatedDateValueLabel.Name = "CreatedDateValueLabel";
            //
            // CreatedByValueLabel
            //
            resources.ApplyResources(this.CreatedByValueLabel, "CreatedByValueLabel");
            this.CreatedByValueLabel.MinimumSize = new System.Drawing.Size(
                0,
                19);
            this.CreatedByValueLabel.Name = "CreatedByValueLabel";
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.VersionLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ModifiedDateLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.ModifiedDateValueLabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.CreatedByLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ModifiedByValueLabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.ModifiedByLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.VersionTextEditor, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.CreatedDateValueLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.CreatedByValueLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.CreatedDateLabel, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // DataflowPropertiesViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(
                370,
                167);
            this.Name = "DataflowPropertiesViewer";
            ((System.ComponentModel.ISupportInitialize)(this.VersionTextEditor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void DataflowPropertiesViewer_Load(object sender, EventArgs e)
        {
            // Setting the editor text here can raise TextChanged, which writes the same value back
            // into Version.
            VersionTextEditor.Text = Version;
            CreatedByValueLabel.Text = CreatedBy;
            // ToLongDateString formats with the current culture and drops the time of day.
            this.CreatedDateValueLabel.Text = this.CreatedDate.ToLongDateString();
            ModifiedByValueLabel.Text = ModifiedBy;
            this.ModifiedDateValueLabel.Text = this.ModifiedDate.ToLongDateString();
        }
        private void VersionTextEditor_TextChanged(object sender,EventArgs e)
        {
            // Keeps Version in step with every edit, so reading Version after the user types
            // returns the edited text.
            this.Version = VersionTextEditor.Text;
        }
        /// <summary>
        /// Inverse of the editor's ReadOnly flag; because it acts directly on the control rather
        /// than on a stored value, it takes effect whether set before or after Load.
        /// </summary>
        public bool IsEditable
        {
            get { return !VersionTextEditor.ReadOnly; }
            set { VersionTextEditor.ReadOnly = !value; }
        }
    }
}
