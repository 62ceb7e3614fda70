namespace Elvizo.ESD.Common.Applications.Execution.History
{
    partial class FilterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterControl));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            this.filterLabel = new Infragistics.Win.Misc.UltraLabel();
            this.filterColumnComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.filterLogicComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.filterPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.filterPanel2 = new System.Windows.Forms.Panel();
            this.andLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.filterColumnComboEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterLogicComboEditor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // filterLabel
            // 
            resources.ApplyResources(this.filterLabel, "filterLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.filterLabel, 3);
            this.filterLabel.Name = "filterLabel";
            // 
            // filterColumnComboEditor
            // 
            this.filterColumnComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.filterColumnComboEditor, "filterColumnComboEditor");
            this.filterColumnComboEditor.Name = "filterColumnComboEditor";
            this.filterColumnComboEditor.SelectionChanged += new System.EventHandler(this.filterColumnComboEditor_SelectionChanged);
            // 
            // filterLogicComboEditor
            // 
            this.filterLogicComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem1.DataValue = "=";
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem1.ForceApplyResources = "";
            valueListItem2.DataValue = "<>";
            resources.ApplyResources(valueListItem2, "valueListItem2");
            valueListItem2.ForceApplyResources = "";
            valueListItem3.DataValue = ">";
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem3.ForceApplyResources = "";
            valueListItem4.DataValue = ">=";
            resources.ApplyResources(valueListItem4, "valueListItem4");
            valueListItem4.ForceApplyResources = "";
            valueListItem5.DataValue = "<";
            resources.ApplyResources(valueListItem5, "valueListItem5");
            valueListItem5.ForceApplyResources = "";
            valueListItem6.DataValue = "<=";
            resources.ApplyResources(valueListItem6, "valueListItem6");
            valueListItem6.ForceApplyResources = "";
            valueListItem7.DataValue = "><";
            resources.ApplyResources(valueListItem7, "valueListItem7");
            valueListItem7.ForceApplyResources = "";
            this.filterLogicComboEditor.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5,
            valueListItem6,
            valueListItem7});
            resources.ApplyResources(this.filterLogicComboEditor, "filterLogicComboEditor");
            this.filterLogicComboEditor.Name = "filterLogicComboEditor";
            this.filterLogicComboEditor.ValueChanged += new System.EventHandler(this.filterLogicComboEditor_ValueChanged);
            // 
            // filterPanel
            // 
            resources.ApplyResources(this.filterPanel, "filterPanel");
            this.filterPanel.Name = "filterPanel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.filterPanel2, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.filterLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.filterColumnComboEditor, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.filterLogicComboEditor, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.filterPanel, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.andLabel, 3, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // filterPanel2
            // 
            resources.ApplyResources(this.filterPanel2, "filterPanel2");
            this.filterPanel2.Name = "filterPanel2";
            // 
            // andLabel
            // 
            resources.ApplyResources(this.andLabel, "andLabel");
            this.andLabel.Name = "andLabel";
            // 
            // FilterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FilterControl";
            ((System.ComponentModel.ISupportInitialize)(this.filterColumnComboEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterLogicComboEditor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.Misc.UltraLabel filterLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor filterColumnComboEditor;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor filterLogicComboEditor;
        private System.Windows.Forms.Panel filterPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel filterPanel2;
        private System.Windows.Forms.Label andLabel;
    }
}
