namespace Elvizo.ESD.Common.Applications.Execution.Details
{
    partial class ActivityStatusControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityStatusControl));
            this.stateText = new Infragistics.Win.Misc.UltraLabel();
            this.stateLabel = new Infragistics.Win.Misc.UltraLabel();
            this.finishedText = new Infragistics.Win.Misc.UltraLabel();
            this.finishedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.startedText = new Infragistics.Win.Misc.UltraLabel();
            this.startedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.activityNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.titleLabel = new Elvizo.ESD.Controls.GroupLabel();
            this.activityNameText = new Infragistics.Win.Misc.UltraLabel();
            this.returnCodeText = new Infragistics.Win.Misc.UltraLabel();
            this.returnCodeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.commentText = new Infragistics.Win.Misc.UltraLabel();
            this.commentLabel = new Infragistics.Win.Misc.UltraLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // stateText
            // 
            resources.ApplyResources(this.stateText, "stateText");
            this.stateText.MinimumSize = new System.Drawing.Size(190, 20);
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
            this.finishedText.MinimumSize = new System.Drawing.Size(190, 20);
            this.finishedText.Name = "finishedText";
            // 
            // finishedLabel
            // 
            resources.ApplyResources(this.finishedLabel, "finishedLabel");
            this.finishedLabel.Name = "finishedLabel";
            // 
            // startedText
            // 
            resources.ApplyResources(this.startedText, "startedText");
            this.startedText.MinimumSize = new System.Drawing.Size(190, 20);
            this.startedText.Name = "startedText";
            // 
            // startedLabel
            // 
            resources.ApplyResources(this.startedLabel, "startedLabel");
            this.startedLabel.Name = "startedLabel";
            // 
            // activityNameLabel
            // 
            resources.ApplyResources(this.activityNameLabel, "activityNameLabel");
            this.activityNameLabel.Name = "activityNameLabel";
            // 
            // titleLabel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.titleLabel, 2);
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.MinimumSize = new System.Drawing.Size(0, 30);
            this.titleLabel.Name = "titleLabel";
            // 
            // activityNameText
            // 
            resources.ApplyResources(this.activityNameText, "activityNameText");
            this.activityNameText.MinimumSize = new System.Drawing.Size(190, 20);
            this.activityNameText.Name = "activityNameText";
            // 
            // returnCodeText
            // 
            resources.ApplyResources(this.returnCodeText, "returnCodeText");
            this.returnCodeText.MinimumSize = new System.Drawing.Size(190, 20);
            this.returnCodeText.Name = "returnCodeText";
            // 
            // returnCodeLabel
            // 
            resources.ApplyResources(this.returnCodeLabel, "returnCodeLabel");
            this.returnCodeLabel.Name = "returnCodeLabel";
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
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.activityNameLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.titleLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.commentText, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.startedLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.returnCodeText, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.commentLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.stateText, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.finishedLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.finishedText, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.stateLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.startedText, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.returnCodeLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.activityNameText, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ActivityStatusControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ActivityStatusControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.Misc.UltraLabel stateText;
        private Infragistics.Win.Misc.UltraLabel stateLabel;
        private Infragistics.Win.Misc.UltraLabel finishedText;
        private Infragistics.Win.Misc.UltraLabel finishedLabel;
        private Infragistics.Win.Misc.UltraLabel startedText;
        private Infragistics.Win.Misc.UltraLabel startedLabel;
        private Infragistics.Win.Misc.UltraLabel activityNameLabel;
        private Controls.GroupLabel titleLabel;
        private Infragistics.Win.Misc.UltraLabel activityNameText;
        private Infragistics.Win.Misc.UltraLabel returnCodeText;
        private Infragistics.Win.Misc.UltraLabel returnCodeLabel;
        private Infragistics.Win.Misc.UltraLabel commentText;
        private Infragistics.Win.Misc.UltraLabel commentLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
