namespace Elvizo.ESD.Common.Applications.Execution.History
{
    partial class FilterTextControl
    {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor filterTextEditor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterTextControl));
            this.filterTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.filterTextEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // filterTextEditor
            // 
            resources.ApplyResources(this.filterTextEditor, "filterTextEditor");
            this.filterTextEditor.MinimumSize = new System.Drawing.Size(150, 21);
            this.filterTextEditor.Name = "filterTextEditor";
            // 
            // FilterTextControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.filterTextEditor);
            this.MinimumSize = new System.Drawing.Size(180, 21);
            this.Name = "FilterTextControl";
            ((System.ComponentModel.ISupportInitialize)(this.filterTextEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
