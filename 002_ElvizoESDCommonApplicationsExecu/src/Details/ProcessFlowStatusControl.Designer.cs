using Infragistics.Win.Misc;

namespace Elvizo.ESD.Common.Applications.Execution.Details
{
    public class ProcessFlowStatusControl : System.Windows.Forms.UserControl
    {
        private const string canceledState = "cancelled";
        private const string failedState = "failed";
        private const string succeededState = "succeeded";

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Elvizo.ESD.Controls.GroupLabel titleLabel;
        private Infragistics.Win.Misc.UltraLabel processIDLabel;
        private Infragistics.Win.Misc.UltraLabel processIDText;
        private Infragistics.Win.Misc.UltraLabel processFlowIDText;
        private Infragistics.Win.Misc.UltraLabel processFlowIDLabel;
        private Infragistics.Win.Misc.UltraLabel startedText;
        private Infragistics.Win.Misc.UltraLabel startedLabel;
        private Infragistics.Win.Misc.UltraLabel startedByText;
        private Infragistics.Win.Misc.UltraLabel startedByLabel;
        private Infragistics.Win.Misc.UltraLabel stateText;
        private Infragistics.Win.Misc.UltraLabel stateLabel;
        private Infragistics.Win.Misc.UltraLabel finishedText;
        private Infragistics.Win.Misc.UltraLabel finishedLabel;
        private Infragistics.Win.Misc.UltraLabel commentText;
        private Infragistics.Win.Misc.UltraLabel commentLabel;
        private Infragistics.Win.Misc.UltraButton cancelButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Process Flow ID
        /// </summary>
        public string ProcessFlowID
        {
            get
            {
                return this.processFlowIDText.Text;
            }
            set
            {
                this.processFlowIDText.Text = value;
            }
        }

        /// <summary>
        /// Process ID
        /// </summary>
        public string ProcessId
        {
            get
            {
                return this.processIDText.Text;
            }
            set
            {
                this.processIDText.Text = value;
            }
        }

        /// <summary>
        /// Startedby Name
        /// </summary>
        public string StartedBy
        {
            get
            {
                return this.startedByText.Text;
            }
            set
            {
                this.startedByText.Text = value;
            }
        }

        /// <summary>
        /// State
        /// </summary>
        public string State
        {
            get
            {
                return this.stateText.Text;
            }
            set
            {
                this.stateText.Text = value;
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
        /// Finished Timestamp
        /// </summary>
        public string Finished
        {
            get
            {
                return this.finishedText.Text;
            }
            set
            {
                this.finishedText.Text = value;
            }
        }

        /// <summary>
        /// Comments
        /// </summary>
        public string Comments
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
        /// Cancel ProcessFlow Button
        /// </summary>
        public UltraButton CancelProcessFlowButton
        {
            get
            {
                return this.cancelButton;
            }
        }

        /// <summary>
        /// ProcessFlowStatusControl
        /// </summary>
        public ProcessFlowStatusControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Activate the right Buttons on the processflow details area,
        /// based on the state
        /// </summary>
        /// <param name="processState">The current state of the process</param>
        public void EnableProcessFlowControlButtons(string processState)
        {

            if (processState == succeededState || processState == failedState || processState == canceledState)
            {
                this.CancelProcessFlowButton.Enabled = false;
            }
            else
            {
                this.CancelProcessFlowButton.Enabled = true;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessFlowStatusControl));
            this.titleLabel = new Elvizo.ESD.Controls.GroupLabel();
            this.processIDLabel = new Infragistics.Win.Misc.UltraLabel();
            this.processIDText = new Infragistics.Win.Misc.UltraLabel();
            this.processFlowIDText = new Infragistics.Win.Misc.UltraLabel();
            this.processFlowIDLabel = new Infragistics.Win.Misc.UltraLabel();
            this.startedText = new Infragistics.Win.Misc.UltraLabel();
            this.startedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.startedByText = new Infragistics.Win.Misc.UltraLabel();
            this.startedByLabel = new Infragistics.Win.Misc.UltraLabel();
            this.stateText = new Infragistics.Win.Misc.UltraLabel();
            this.stateLabel = new Infragistics.Win.Misc.UltraLabel();
            this.finishedText = new Infragistics.Win.Misc.UltraLabel();
            this.finishedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.commentText = new Infragistics.Win.Misc.UltraLabel();
            this.commentLabel = new Infragistics.Win.Misc.UltraLabel();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.titleLabel, 2);
            this.titleLabel.MinimumSize = new System.Drawing.Size(0, 20);
            this.titleLabel.Name = "titleLabel";
            // 
            // processIDLabel
            // 
            resources.ApplyResources(this.processIDLabel, "processIDLabel");
            this.processIDLabel.Name = "processIDLabel";
            // 
            // processIDText
            // 
            resources.ApplyResources(this.processIDText, "processIDText");
            this.processIDText.MinimumSize = new System.Drawing.Size(200, 18);
            this.processIDText.Name = "processIDText";
            // 
            // processFlowIDText
            // 
            resources.ApplyResources(this.processFlowIDText, "processFlowIDText");
            this.processFlowIDText.MinimumSize = new System.Drawing.Size(200, 18);
            this.processFlowIDText.Name = "processFlowIDText";
            // 
            // processFlowIDLabel
            // 
            resources.ApplyResources(this.processFlowIDLabel, "processFlowIDLabel");
            this.processFlowIDLabel.Name = "processFlowIDLabel";
            // 
            // startedText
            // 
            resources.ApplyResources(this.startedText, "startedText");
            this.startedText.MinimumSize = new System.Drawing.Size(200, 18);
            this.startedText.Name = "startedText";
            // 
            // startedLabel
            // 
            resources.ApplyResources(this.startedLabel, "startedLabel");
            this.startedLabel.Name = "startedLabel";
            // 
            // startedByText
            // 
            resources.ApplyResources(this.startedByText, "startedByText");
            this.startedByText.MinimumSize = new System.Drawing.Size(200, 18);
            this.startedByText.Name = "startedByText";
            // 
            // startedByLabel
            // 
            resources.ApplyResources(this.startedByLabel, "startedByLabel");
            this.startedByLabel.Name = "startedByLabel";
            // 
            // stateText
            // 
            resources.ApplyResources(this.stateText, "stateText");
            this.stateText.MinimumSize = new System.Drawing.Size(200, 18);
            this.stateText.Name = "stateText";
            // 
            // stateLabel
            // 
            resources.ApplyResources(this.stateLabel, "stateLabel");
            this.stateLabel.Name = "stateLabel";
            // 
            // finishedText
            // 
            resources.ApplyResources(this.finishedText, "finishedText");
            this.finishedText.MinimumSize = new System.Drawing.Size(200, 18);
            this.finishedText.Name = "finishedText";
            // 
            // finishedLabel
            // 
            resources.ApplyResources(this.finishedLabel, "finishedLabel");
            this.finishedLabel.Name = "finishedLabel";
            // 
            // commentText
            // 
            resources.ApplyResources(this.commentText, "commentText");
            this.commentText.MinimumSize = new System.Drawing.Size(200, 100);
            this.commentText.Name = "commentText";
            // 
            // commentLabel
            // 
            resources.ApplyResources(this.commentLabel, "commentLabel");
            this.commentLabel.Name = "commentLabel";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.cancelButton.Name = "cancelButton";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.processIDLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.titleLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cancelButton, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.processFlowIDLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.commentText, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.startedByLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.stateText, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.commentLabel, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.finishedText, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.startedLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.startedText, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.finishedLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.startedByText, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.stateLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.processFlowIDText, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.processIDText, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ProcessFlowStatusControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ProcessFlowStatusControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
