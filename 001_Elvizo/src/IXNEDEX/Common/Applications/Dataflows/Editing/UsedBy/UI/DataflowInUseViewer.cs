using System;
using System.ComponentModel;
using System.Collections.Generic;
using Elvizo.ESD.Controls;
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESDCommonUI;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI
{
    /// <summary>
    /// This class is the 'Can't Delete' dialog box indicating that 
    /// a dataflow's usage conflict must be resolved prior to deletion
    /// </summary>
    [HelpTopic("Delete_a_Subflow.html")]
    public class DataflowInUseViewer : Elvizo.ESD.Controls.UserControl
    {
        #region log4net Declarations

        /// <summary>
        /// log4net object for logging output
        /// </summary>
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(typeof(DataflowInUseViewer));
        
        #endregion

        #region Member Declarations

        private Elvizo.ESD.Controls.Label errorLabel;
        /// <summary>
        /// Button that show the UsedByViewer 
        /// </summary>
        private Elvizo.ESD.Controls.Button usedByButton;

        /// <summary>
        /// Mediator for the current dataflow
        /// </summary>
        private ApplicationShell.Events.Framework.IEventMediator eventMediator;
        private CommonEditorDialogFactory commonEditorDialogFactory;
        /// <summary>
        /// This is set only by Initialize, which must run before the used-by button is clicked. The
        /// button shows this instance and does not create one.
        /// </summary>
        private UsedByViewer viewer;
        private System.ComponentModel.Container components;
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Gets and sets the editor service
        /// </summary>
        public ApplicationShell.Events.Framework.IEventMediator EventMediator 
        {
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
        /// Sets the text that is shown in the label
        /// </summary>
        public string WarningMessage
        {
            get
            {
                // The label text is the only storage, so reading this returns whatever the label
                // currently shows.
                return this.errorLabel.Text;
            }
            set
            {
                this.errorLabel.Text = value;
            }
        }

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public DataflowInUseViewer(CommonEditorDialogFactory commonEditorDialogFactory)
            : base()
        {
            this.commonEditorDialogFactory = commonEditorDialogFactory;

            InitializeComponent();
        }

        /// <summary>
        /// Initialize the control for listing what files use the dataflow
        /// </summary>
        /// <param name="filterDataflowIDs">the unique ids of the dataflows that are used be by the dataflow
        /// being deleted.  These ids will be filtered out of the final list shown</param>
        public bool Initialize(List<string> dataflowIDs, List<string> filterDataflowIDs, bool hasSelectedFolder)
        {
            // A fresh viewer per call keeps results from an earlier Initialize out of this one.
            this.viewer = new UsedByViewer();
            // A null filter is treated as empty, so no dataflow IDs are filtered out of the list.
            if (filterDataflowIDs == null)
            {
                filterDataflowIDs = new List<string>();
            }

            // Deleting a folder and deleting a single dataflow get different warning texts.
            this.WarningMessage = hasSelectedFolder ? CommonApplicationsDataflows.DataflowInUseFolderWarning : CommonApplicationsDataflows.DataflowInUseWarning;
            // The result comes straight from UsedByViewer.Initialize and is passed back to the
            // caller unchanged.
            return viewer.Initialize(dataflowIDs, filterDataflowIDs);
        }
        /// <summary>
        /// display used by dialog
        /// </summary>
        private void usedByButton_Click(object sender, EventArgs e)
        {
            // This shows the viewer prepared in Initialize; usage is not queried again on click.
            this.commonEditorDialogFactory.CreateCommonEditorDialog(
                this.viewer,
                CommonApplicationsDataflows.UsedBy,
                EditorButtons.Close).ShowDialog();
        }

        #region Component Designer generated code
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowInUseViewer));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.errorLabel = new Elvizo.ESD.Controls.Label();
            this.usedByButton = new Elvizo.ESD.Controls.Button();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // errorLabel
            // 
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.Name = "errorLabel";
            // 
            // usedByButton
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.usedByButton.Appearance = appearance1;
            resources.ApplyResources(this.usedByButton, "usedByButton");
            this.usedByButton.Name = "usedByButton";
            this.usedByButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.usedByButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.usedByButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.usedByButton.Click += new System.EventHandler(this.usedByButton_Click);
            // 
            // DataflowInUseViewer
            // 
            this.Controls.Add(this.usedByButton);
            this.Controls.Add(this.errorLabel);
            this.Name = "DataflowInUseViewer";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
