namespace Elvizo.ESD.Common.Applications.Execution.History
{
    partial class ExecutionHistoryViewControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecutionHistoryViewControl));
            this.titleLabel1 = new Controls.TitleLabel();
            this.executionHistoryPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel1
            // 
            resources.ApplyResources(this.titleLabel1, "titleLabel1");
            this.titleLabel1.MinimumSize = new System.Drawing.Size(0, 30);
            this.titleLabel1.Name = "titleLabel1";
            this.titleLabel1.ShowHelpButton = true;
            // 
            // executionHistoryPanel
            // 
            resources.ApplyResources(this.executionHistoryPanel, "executionHistoryPanel");
            this.executionHistoryPanel.MinimumSize = new System.Drawing.Size(550, 350);
            this.executionHistoryPanel.Name = "executionHistoryPanel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.titleLabel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.executionHistoryPanel, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ExecutionHistoryViewControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(630, 416);
            this.Name = "ExecutionHistoryViewControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Controls.TitleLabel titleLabel1;
        private System.Windows.Forms.Panel executionHistoryPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    }
}
