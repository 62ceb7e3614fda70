/*
 * Edits a job's malformed-record limit through three radio buttons: use the global default, never
 * terminate, or terminate after a number entered in a numeric editor. The constructor builds the
 * controls, reads the global limit from the job service to label the global option, then checks
 * the button that matches the job value passed in. MaximumMalformedRecords turns the selection
 * back into one long: the global-default marker, -1 for no termination, or the editor's number.
 * TerminateOnMaximum reports only the state of the Yes button.
 */
namespace Elvizo.ESD.Dataflows.Options
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Elvizo.ESD.Controls;

    /// <summary>
    /// User control for the Malformed Records Option.
    /// </summary>
    public class MalformedRecordsControl : System.Windows.Forms.UserControl
    {
        #region private properties
        private NumericEditor maxMalformedRecordsEditor;
        private Elvizo.ESD.Controls.RadioButton terminateYesButton;
        private Elvizo.ESD.Controls.RadioButton terminateNoButton;
        private Elvizo.ESD.Controls.Label globalOptionsLabel;
        private Elvizo.ESD.Controls.RadioButton useGlobalOptionsButton;        
        private System.ComponentModel.Container components = null;
        private TableLayoutPanel tableLayoutPanel1;
        #endregion private properties

        #region Public Properties
        /// <summary>
        /// The global option is checked first, then No; any other state, including neither button
        /// checked, yields the editor's value. Example: Yes with 25 entered returns 25, and No
        /// returns -1 whatever the editor shows.
        /// </summary>
        public long MaximumMalformedRecords
        {
            get
            {
                // Compare to see if our third choice is selected
                if (!this.useGlobalOptionsButton.Checked)
                {
                    if (!this.terminateNoButton.Checked)
                    {
                        // The designer sets the editor's minimum value to 0.
                        return System.Convert.ToInt64(this.maxMalformedRecordsEditor.Value);
                    }
                    else
                    {
                        return NO_TERMINATION;
                    }
                }
                else
                {
                    return USE_GLOBAL_DEFAULT;                    
                }
            }
        }

        /// <summary>
        /// True only when Yes is checked; it does not reflect the global option.
        /// </summary>
        public bool TerminateOnMaximum
        {
            get
            {
                return this.terminateYesButton.Checked;
            }
        }

        #endregion Public Properties

        #region Constructors
        /// <summary>
        /// Instance field initializers run before the constructor body, so both markers are set
        /// when InitMalformedRecords compares against them.
        /// </summary>
        private readonly long NO_TERMINATION = -1;
        private readonly long USE_GLOBAL_DEFAULT = DataflowMetadata.USE_GLOBAL_DEFAULT;

        public MalformedRecordsControl(long jobMaximumMalformedRecords)
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            // Must follow InitializeComponent, which creates the buttons, editor and label this
            // call sets.
            this.InitMalformedRecords(jobMaximumMalformedRecords);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Elvizo.ESD.Dataflows.Options.MalformedRecordsControl));
            this.maxMalformedRecordsEditor = new Elvizo.ESD.Controls.NumericEditor();
            this.terminateYesButton = new Elvizo.ESD.Controls.RadioButton();
            this.terminateNoButton = new Elvizo.ESD.Controls.RadioButton();
            this.globalOptionsLabel = new Elvizo.ESD.Controls.Label();
            this.useGlobalOptionsButton = new Elvizo.ESD.Controls.RadioButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.maxMalformedRecordsEditor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // maxMalformedRecordsEditor
            // 
            resources.ApplyResources(this.maxMalformedRecordsEditor, "maxMalformedRecordsEditor");
            this.maxMalformedRecordsEditor.MinValue = 0;
            this.maxMalformedRecordsEditor.Name = "maxMalformedRecordsEditor";
            this.maxMalformedRecordsEditor.PromptChar = ' ';
            this.maxMalformedRecordsEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            this.maxMalformedRecordsEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.maxMalformedRecordsEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.maxMalformedRecordsEditor.Value = 1;
            // 
            // terminateYesButton
            // 
            resources.ApplyResources(this.terminateYesButton, "terminateYesButton");
            this.terminateYesButton.MinimumSize = new System.Drawing.Size(340, 25);
            this.terminateYesButton.Name = "terminateYesButton";
            this.terminateYesButton.CheckedChanged += new System.EventHandler(this.terminateYesButton_CheckedChanged);
            // 
            // terminateNoButton
            // 
            resources.ApplyResources(this.terminateNoButton, "terminateNoButton");
            this.tableLayoutPanel1.SetColumnSpan(this.terminateNoButton, 2);
            this.terminateNoButton.MinimumSize = new System.Drawing.Size(252, 25);
            this.terminateNoButton.Name = "terminateNoButton";
            this.terminateNoButton.CheckedChanged += new System.EventHandler(this.terminateNoButton_CheckedChanged);
            // 
            // globalOptionsLabel
            // 
            resources.ApplyResources(this.globalOptionsLabel, "globalOptionsLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.globalOptionsLabel, 2);
            this.globalOptionsLabel.MinimumSize = new System.Drawing.Size(412, 25);
            this.globalOptionsLabel.Name = "globalOptionsLabel";
            // 
            // useGlobalOptionsButton
            // 
            resources.ApplyResources(this.useGlobalOptionsButton, "useGlobalOptionsButton");
            this.tableLayoutPanel1.SetColumnSpan(this.useGlobalOptionsButton, 2);
            this.useGlobalOptionsButton.MinimumSize = new System.Drawing.Size(118, 23);
            this.useGlobalOptionsButton.Name = "useGlobalOptionsButton";
            this.useGlobalOptionsButton.CheckedChanged += new System.EventHandler(this.useGlobalOptionsButton_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.useGlobalOptionsButton, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.maxMalformedRecordsEditor, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.terminateNoButton, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.terminateYesButton, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.globalOptionsLabel, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // MalformedRecordsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "MalformedRecordsControl";
            ((System.ComponentModel.ISupportInitialize)(this.maxMalformedRecordsEditor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region EventHandlers

        private void useGlobalOptionsButton_CheckedChanged(object sender, System.EventArgs e)
        {
            // Not allowed to edit the flow-specific value if the global value is in use
            this.maxMalformedRecordsEditor.Enabled = false;
        }

        private void terminateNoButton_CheckedChanged(object sender, System.EventArgs e)
        {
            // Choosing no termination also disables the editor, since no limit applies.
            this.maxMalformedRecordsEditor.Enabled = false;
        }

        private void terminateYesButton_CheckedChanged(object sender, System.EventArgs e)
        {
            // The Yes button's handler is the only one that re-enables the editor.
            this.maxMalformedRecordsEditor.Enabled = true;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Inits the malformed ui components.  Initializes if 
        /// the jobmaximummalformedrecords is the global default, -1, or any other number
        /// </summary>
        /// <param name="jobMaximumMalformedRecords"></param>
        private void InitMalformedRecords(long jobMaximumMalformedRecords)
        {   
            
            // The global limit is fetched each time the control is built and is used only for the
            // label text; it does not affect which button is checked.
            long globalDefaultValue = Elvizo.ESD.SAL.ServiceFacade.Instance.JobService.GetMaximumMalformedRecords();
            this.SetGlobalDefaultForMalformedRecords(globalDefaultValue);

            // USE_GLOBAL_DEFAULT is tested before NO_TERMINATION; any other value, including 0,
            // checks Yes and is put into the editor. Example: 10 checks Yes and shows 10.
            if (jobMaximumMalformedRecords == USE_GLOBAL_DEFAULT)
            {
                this.useGlobalOptionsButton.Checked = true;
                this.terminateNoButton.Checked = false;
                this.terminateYesButton.Checked = false;
            }
            else
            {
                long newJobMaximumMalformedRecords = jobMaximumMalformedRecords;
                if (newJobMaximumMalformedRecords == this.NO_TERMINATION)  //terminated off
                {                    
                    this.terminateNoButton.Checked = true;
                    this.terminateYesButton.Checked = false;
                }
                else  //not default, not off, use the number of the newJobMaxMalformedRecords.
                {
                    this.terminateNoButton.Checked = false;
                    this.terminateYesButton.Checked = true;
                    this.maxMalformedRecordsEditor.Value = newJobMaximumMalformedRecords;
                }
            }
        }

        /// <summary>
        /// Sets the label that appears besides the global options button to 
        /// tell the user what the default is for all jobs.
        /// </summary>
        /// <param name="globalMaximumMalformedRecords">Global Maximum Malformed Records.</param>
        private void SetGlobalDefaultForMalformedRecords(long globalMaximumMalformedRecords)
        {
            // Only -1 is shown as no termination; any other global value goes into the Yes text,
            // so 100 fills its format placeholder with 100.
            if (globalMaximumMalformedRecords == NO_TERMINATION) 
            {
                this.globalOptionsLabel.Text = DataflowOptions.GlobalOptionsTerminationNoText;
            }
            else  // the global default is a number
            {
                this.globalOptionsLabel.Text = string.Format(DataflowOptions.GlobalOptionsTerminationYesText, globalMaximumMalformedRecords);
            }
        }

        #endregion private methods

    }
}
