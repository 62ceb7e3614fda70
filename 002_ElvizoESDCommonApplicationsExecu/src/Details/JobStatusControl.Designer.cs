using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Execution.Details
{
    public class JobStatusControl : System.Windows.Forms.UserControl
    {
        private const string pausedState = "paused";
        private const string canceledState = "cancelled";
        private const string failedState = "failed";
        private const string succeededState = "succeeded";
        private const string succeededWithCommentState = "succeeded**";
        private const string reportingState = "reporting";

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.Misc.UltraLabel endedText;
        private Infragistics.Win.Misc.UltraLabel endedLabel;
        private Infragistics.Win.Misc.UltraLabel startedText;
        private Infragistics.Win.Misc.UltraLabel startedLabel;
        private Infragistics.Win.Misc.UltraLabel userText;
        private Infragistics.Win.Misc.UltraLabel userLabel;
        private Infragistics.Win.Misc.UltraLabel nameText;
        private Infragistics.Win.Misc.UltraLabel nameLabel;
        private Infragistics.Win.Misc.UltraLabel jobIDText;
        private Infragistics.Win.Misc.UltraLabel jobIDLabel;
        private Elvizo.ESD.Controls.GroupLabel titleLabel;
        private Infragistics.Win.Misc.UltraLabel failedText;
        private Infragistics.Win.Misc.UltraLabel failedLabel;
        private Infragistics.Win.Misc.UltraLabel succeededText;
        private Infragistics.Win.Misc.UltraLabel succeededLabel;
        private Infragistics.Win.Misc.UltraLabel processedText;
        private Infragistics.Win.Misc.UltraLabel processedLabel;
        private Infragistics.Win.Misc.UltraLabel statusText;
        private Infragistics.Win.Misc.UltraLabel statusLabel;
        private Infragistics.Win.Misc.UltraLabel commentLabel;
        private Infragistics.Win.Misc.UltraLabel malformedText;
        private Infragistics.Win.Misc.UltraLabel malforedLabel;
        private Infragistics.Win.Misc.UltraLabel reportText;
        private Infragistics.Win.Misc.UltraLabel reportLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button resumeButton;
        private System.Windows.Forms.Button pauseButton;
        private System.Windows.Forms.TextBox commentText;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// Job ID
        /// </summary>
        public string JobID
        {
            get
            {
                return this.jobIDText.Text;
            }
            set
            {
                this.jobIDText.Text = value;
            }
        }

        /// <summary>
        /// Job Name
        /// </summary>
        public string JobName
        {
            get
            {
                return this.nameText.Text;
            }
            set
            {
                this.nameText.Text = value;
            }
        }

        /// <summary>
        /// User
        /// </summary>
        public string User
        {
            get
            {
                return this.userText.Text;
            }
            set
            {
                this.userText.Text = value;
            }
        }

        /// <summary>
        /// Started Timestamp
        /// </summary>
        public string Started
        {
            get
            {
                return this.startedText.Text;
            }
            set
            {
                this.startedText.Text = value;
            }
        }

        /// <summary>
        /// Ended Timestamp
        /// </summary>
        public string Ended
        {
            get
            {
                return this.endedText.Text;
            }
            set
            {
                this.endedText.Text = value;
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            get
            {
                return this.statusText.Text;
            }
            set
            {
                this.statusText.Text = value;
            }
        }

        /// <summary>
        /// Processed
        /// </summary>
        public string Processed
        {
            get
            {
                return this.processedText.Text;
            }
            set
            {
                this.processedText.Text = value;
            }
        }
        /// <summary>
        /// Succeeded
        /// </summary>
        public string Succeeded
        {
            get
            {
                return this.succeededText.Text;
            }
            set
            {
                this.succeededText.Text = value;
            }
        }
        /// <summary>
        /// Failed
        /// </summary>
        public string Failed
        {
            get
            {
                return this.failedText.Text;
            }
            set
            {
                this.failedText.Text = value;
            }
        }
        /// <summary>
        /// Malformed
        /// </summary>
        public string Malformed
        {
            get
            {
                return this.malformedText.Text;
            }
            set
            {
                this.malformedText.Text = value;
            }
        }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment
        {
            get
            {
                return this.commentText.Text;
            }
            set
            {
                this.commentText.Text = value;
            }
        }

        /// <summary>
        /// Number of created reports
        /// </summary>
        public string NumReports
        {
            get
            {
                return this.reportText.Text;
            }
            set
            {
                this.reportText.Text = value;
            }
        }

        /// <summary>
        /// Cancel Job Button
        /// </summary>
        public Button CancelJobButton
        {
            get
            {
                return this.cancelButton;
            }
        }

        /// <summary>
        /// Resume Job Button
        /// </summary>
        public Button ResumeJobButton
        {
            get
            {
                return this.resumeButton;
            }
        }

        /// <summary>
        /// Pause Job Button
        /// </summary>
        public Button PauseJobButton
        {
            get
            {
                return this.pauseButton;
            }
        }

        /// <summary>
        /// JobStatusControl
        /// </summary>
        public JobStatusControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Activate the right Buttons on the job details area,
        /// based on the state
        /// </summary>
        /// <param name="processState">The current state of the process</param>
        public void EnableJobControlButtons(string processState)
        {
            switch (processState)
            {
                case succeededState:
                case succeededWithCommentState:
                case failedState:
                case canceledState:
                case reportingState:
                    EnableJobControls(false, false, false);
                    break;
                case pausedState:
                    EnableJobControls(false, true, false);
                    break;
                default:
                    EnableJobControls(true, false, true);
                    break;
            }
        }

        /// <summary>
        /// Activate the buttons with the given value.
        /// </summary>
        /// <param name="isPauseEnable">Enable Pausebutton</param>
        /// <param name="isResumeEnable">Enable Resumebutton</param>
        /// <param name="isCancelEnable">Enable Cancelbutton</param>
        private void EnableJobControls(bool isPauseEnable, bool isResumeEnable, bool isCancelEnable)
        {
            PauseJobButton.Enabled = isPauseEnable;
            ResumeJobButton.Enabled = isResumeEnable;
            CancelJobButton.Enabled = isCancelEnable;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobStatusControl));
            this.endedText = new Infragistics.Win.Misc.UltraLabel();
            this.endedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.startedText = new Infragistics.Win.Misc.UltraLabel();
            this.startedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.userText = new Infragistics.Win.Misc.UltraLabel();
            this.userLabel = new Infragistics.Win.Misc.UltraLabel();
            this.nameText = new Infragistics.Win.Misc.UltraLabel();
            this.nameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.jobIDText = new Infragistics.Win.Misc.UltraLabel();
            this.jobIDLabel = new Infragistics.Win.Misc.UltraLabel();
            this.titleLabel = new Elvizo.ESD.Controls.GroupLabel();
            this.failedText = new Infragistics.Win.Misc.UltraLabel();
            this.failedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.succeededText = new Infragistics.Win.Misc.UltraLabel();
            this.succeededLabel = new Infragistics.Win.Misc.UltraLabel();
            this.processedText = new Infragistics.Win.Misc.UltraLabel();
            this.processedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.statusText = new Infragistics.Win.Misc.UltraLabel();
            this.statusLabel = new Infragistics.Win.Misc.UltraLabel();
            this.commentLabel = new Infragistics.Win.Misc.UltraLabel();
            this.malformedText = new Infragistics.Win.Misc.UltraLabel();
            this.malforedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.reportText = new Infragistics.Win.Misc.UltraLabel();
            this.reportLabel = new Infragistics.Win.Misc.UltraLabel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.resumeButton = new System.Windows.Forms.Button();
            this.pauseButton = new System.Windows.Forms.Button();
            this.commentText = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // endedText
            // 
            resources.ApplyResources(this.endedText, "endedText");
            this.endedText.MinimumSize = new System.Drawing.Size(200, 20);
            this.endedText.Name = "endedText";
            // 
            // endedLabel
            // 
            resources.ApplyResources(this.endedLabel, "endedLabel");
            this.endedLabel.Name = "endedLabel";
            // 
            // startedText
            // 
            resources.ApplyResources(this.startedText, "startedText");
            this.startedText.MinimumSize = new System.Drawing.Size(200, 20);
            this.startedText.Name = "startedText";
            // 
            // startedLabel
            // 
            resources.ApplyResources(this.startedLabel, "startedLabel");
            this.startedLabel.Name = "startedLabel";
            // 
            // userText
            // 
            resources.ApplyResources(this.userText, "userText");
            this.userText.MinimumSize = new System.Drawing.Size(200, 20);
            this.userText.Name = "userText";
            // 
            // userLabel
            // 
            resources.ApplyResources(this.userLabel, "userLabel");
            this.userLabel.Name = "userLabel";
            // 
            // nameText
            // 
            resources.ApplyResources(this.nameText, "nameText");
            this.nameText.MinimumSize = new System.Drawing.Size(200, 20);
            this.nameText.Name = "nameText";
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // jobIDText
            // 
            resources.ApplyResources(this.jobIDText, "jobIDText");
            this.jobIDText.MinimumSize = new System.Drawing.Size(200, 20);
            this.jobIDText.Name = "jobIDText";
            // 
            // jobIDLabel
            // 
            resources.ApplyResources(this.jobIDLabel, "jobIDLabel");
            this.jobIDLabel.Name = "jobIDLabel";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.titleLabel, 2);
            this.titleLabel.MinimumSize = new System.Drawing.Size(0, 25);
            this.titleLabel.Name = "titleLabel";
            // 
            // failedText
            // 
            resources.ApplyResources(this.failedText, "failedText");
            this.failedText.MinimumSize = new System.Drawing.Size(200, 20);
            this.failedText.Name = "failedText";
            // 
            // failedLabel
            // 
            resources.ApplyResources(this.failedLabel, "failedLabel");
            this.failedLabel.Name = "failedLabel";
            // 
            // succeededText
            // 
            resources.ApplyResources(this.succeededText, "succeededText");
            this.succeededText.MinimumSize = new System.Drawing.Size(200, 20);
            this.succeededText.Name = "succeededText";
            // 
            // succeededLabel
            // 
            resources.ApplyResources(this.succeededLabel, "succeededLabel");
            this.succeededLabel.Name = "succeededLabel";
            // 
            // processedText
            // 
            resources.ApplyResources(this.processedText, "processedText");
            this.processedText.MinimumSize = new System.Drawing.Size(200, 20);
            this.processedText.Name = "processedText";
            // 
            // processedLabel
            // 
            resources.ApplyResources(this.processedLabel, "processedLabel");
            this.processedLabel.Name = "processedLabel";
            // 
            // statusText
            // 
            resources.ApplyResources(this.statusText, "statusText");
            this.statusText.MinimumSize = new System.Drawing.Size(200, 20);
            this.statusText.Name = "statusText";
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "statusLabel");
            this.statusLabel.Name = "statusLabel";
            // 
            // commentLabel
            // 
            resources.ApplyResources(this.commentLabel, "commentLabel");
            this.commentLabel.MinimumSize = new System.Drawing.Size(110, 14);
            this.commentLabel.Name = "commentLabel";
            // 
            // malformedText
            // 
            resources.ApplyResources(this.malformedText, "malformedText");
            this.malformedText.MinimumSize = new System.Drawing.Size(200, 20);
            this.malformedText.Name = "malformedText";
            // 
            // malforedLabel
            // 
            resources.ApplyResources(this.malforedLabel, "malforedLabel");
            this.malforedLabel.Name = "malforedLabel";
            // 
            // reportText
            // 
            resources.ApplyResources(this.reportText, "reportText");
            this.reportText.MinimumSize = new System.Drawing.Size(200, 20);
            this.reportText.Name = "reportText";
            // 
            // reportLabel
            // 
            resources.ApplyResources(this.reportLabel, "reportLabel");
            this.reportLabel.MinimumSize = new System.Drawing.Size(110, 14);
            this.reportLabel.Name = "reportLabel";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.cancelButton.Name = "cancelButton";
            // 
            // resumeButton
            // 
            resources.ApplyResources(this.resumeButton, "resumeButton");
            this.resumeButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.resumeButton.Name = "resumeButton";
            // 
            // pauseButton
            // 
            resources.ApplyResources(this.pauseButton, "pauseButton");
            this.pauseButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.pauseButton.Name = "pauseButton";
            // 
            // commentText
            // 
            this.commentText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.commentText, "commentText");
            this.commentText.MinimumSize = new System.Drawing.Size(0, 56);
            this.commentText.Name = "commentText";
            this.commentText.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 13);
            this.tableLayoutPanel1.Controls.Add(this.jobIDLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.commentText, 1, 12);
            this.tableLayoutPanel1.Controls.Add(this.titleLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.nameLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.userLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.startedLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.endedLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.reportText, 1, 11);
            this.tableLayoutPanel1.Controls.Add(this.statusLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.malformedText, 1, 10);
            this.tableLayoutPanel1.Controls.Add(this.commentLabel, 0, 12);
            this.tableLayoutPanel1.Controls.Add(this.failedText, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.reportLabel, 0, 11);
            this.tableLayoutPanel1.Controls.Add(this.succeededText, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.processedLabel, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.processedText, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.succeededLabel, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.statusText, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.failedLabel, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.endedText, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.malforedLabel, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.startedText, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.jobIDText, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.userText, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.nameText, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.Controls.Add(this.cancelButton, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.pauseButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.resumeButton, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // JobStatusControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "JobStatusControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
