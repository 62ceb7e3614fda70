namespace Elvizo.ESD.Dataflows.Reports.Views
{
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    [HelpTopic("Set_Reporting_Options.html")]
    public class ReportControl : Elvizo.ESD.Controls.UserControl, IHelpTopic
    {
        private DataTable parameterTable; 
        private Elvizo.ESD.Controls.TabControl tabControl1;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl stageUltraTabPageControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl parameterUltraTabPageControl;
        private Elvizo.ESD.Controls.Label label1;
        private Elvizo.ESD.Controls.CheckedListBox stageCheckedListBox;
        private GroupBox groupBox1;
        private Elvizo.ESD.Controls.ComboBox reportFormatComboBox; 
        private Elvizo.ESD.Controls.Label reportFormatLabel;
        private Elvizo.ESD.Controls.CheckBox useDataflowOptionCheckBox;
        private Elvizo.ESD.Controls.Grid parameterGrid; 
        private Button checkAllBtn;
        private Button uncheckAllBtn;
        private ToolTip toolTip1;
        private TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl connectionUltraTabPageControl;
        private Elvizo.ESD.Controls.Label connectionLabel;
        private ComboBox connectionComboBox;
        private ErrorProvider errorProvider1;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel6;
        private Controls.CheckBox useEmbeddedQueryCheckBox;
        private System.ComponentModel.IContainer components;

        public Elvizo.ESD.Controls.Grid GenericGrid
        {
            get
            {
                return parameterGrid;
            }
        }

        public DataTable ParameterTable
        {
            get
            {
                return parameterTable;
            }
        }

        public Elvizo.ESD.Controls.CheckedListBox StageCheckedListBox
        {
            get
            {
                return stageCheckedListBox;
            }
        }

        public Elvizo.ESD.Controls.ComboBox ReportFormatComboBox
        {
            get
            {
                return reportFormatComboBox;
            }
        }

        public Elvizo.ESD.Controls.CheckBox UseDataflowOptionCheckBox
        {
            get
            {
                return useDataflowOptionCheckBox;
            }
        }

        public bool IsDefaultReportFormat
        {
            get { return UseDataflowOptionCheckBox.Checked; }
            set { UseDataflowOptionCheckBox.Checked = value; }
        }

        public Button CheckAllButton
        {
            get
            {
                return checkAllBtn;
            }
        }

        public Button UnCheckAllButton
        {
            get
            {
                return uncheckAllBtn;
            }
        }

        public string SelectedConnection
        {
            get { return this.connectionComboBox.Text; }
        }

        public System.Windows.Forms.ComboBox ConnectionComboBox
        {
            get { return this.connectionComboBox; }
        }

        public Elvizo.ESD.Controls.CheckBox UseEmbeddedQueryCheckBox
        {
            get { return useEmbeddedQueryCheckBox; }
        }

        public bool UseEmbeddedQuery
        {
            get { return UseEmbeddedQueryCheckBox.Checked; }
            set { UseEmbeddedQueryCheckBox.Checked = value; }
        }

        public string Topic
        {
            get
            {
                return "Set_Reporting_Options.html";
            }
        }

        public ReportControl()
        {
            InitializeComponent();
            InitializeReportFormat();
        }

        /// <summary>
        /// This method set up the enabled state of controls in view when one or more dataflows selected to generate reports
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            this.stageCheckedListBox.Enabled = enabled;
            this.groupBox1.Enabled = enabled;
            this.parameterGrid.Enabled = enabled;
            this.checkAllBtn.Enabled = enabled;
            this.uncheckAllBtn.Enabled = enabled;
            useEmbeddedQueryCheckBox.Enabled = enabled;
            connectionComboBox.Enabled = enabled && UseEmbeddedQuery;
        }

        public void SetTabVisible(bool stageVisible,bool connectionVisible)
        {
            this.tabControl1.Tabs["Stages"].Visible = stageVisible;
            this.tabControl1.Tabs["Connection"].Visible = connectionVisible;
        }

        public void InitializeConnections(List<string> connectionNames,string connectionName)
        {
            if (connectionNames != null)
            {
                connectionComboBox.DataSource = connectionNames;
                if (connectionName != null)
                {
                    if (connectionNames.Contains(connectionName))
                    {
                        connectionComboBox.SelectedItem = connectionName;
                        SetConnectionError(string.Empty);
                    }
                    else
                    {
                        string errorMsg = string.Format(Properties.Dataflows.ReportConnectionError, connectionName);
                        SetConnectionError(errorMsg);
                    }
                }
            }
        }

        public void InitializeConnectionOpion()
        {
            bool enabled = UseEmbeddedQuery;
            connectionLabel.Enabled = enabled;
            connectionComboBox.Enabled = enabled;
        }

        private void SetConnectionError(string errorMsg)
        {
            errorProvider1.SetError(connectionComboBox, errorMsg);
        }

        private void InitializeReportFormat()
        {
            reportFormatComboBox.AddItem("html");
            reportFormatComboBox.AddItem("pdf");
            reportFormatComboBox.AddItem("txt");
        }

        private void UseDataflowOptionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            reportFormatLabel.Enabled = !UseDataflowOptionCheckBox.Checked;
            reportFormatComboBox.Enabled = !UseDataflowOptionCheckBox.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                UseDataflowOptionCheckBox.CheckedChanged -= UseDataflowOptionCheckBox_CheckedChanged;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportControl));
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.stageUltraTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new Elvizo.ESD.Controls.Label();
            this.stageCheckedListBox = new Elvizo.ESD.Controls.CheckedListBox();
            this.connectionUltraTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.connectionLabel = new Elvizo.ESD.Controls.Label();
            this.connectionComboBox = new System.Windows.Forms.ComboBox();
            this.parameterUltraTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.uncheckAllBtn = new System.Windows.Forms.Button();
            this.parameterGrid = new Elvizo.ESD.Controls.Grid();
            this.checkAllBtn = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.reportFormatLabel = new Elvizo.ESD.Controls.Label();
            this.useDataflowOptionCheckBox = new Elvizo.ESD.Controls.CheckBox();
            this.reportFormatComboBox = new Elvizo.ESD.Controls.ComboBox();
            this.tabControl1 = new Elvizo.ESD.Controls.TabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.useEmbeddedQueryCheckBox = new Elvizo.ESD.Controls.CheckBox();
            this.stageUltraTabPageControl.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.connectionUltraTabPageControl.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.parameterUltraTabPageControl.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.useDataflowOptionCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportFormatComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).BeginInit();
            this.tabControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.useEmbeddedQueryCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // stageUltraTabPageControl
            // 
            this.stageUltraTabPageControl.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.stageUltraTabPageControl, "stageUltraTabPageControl");
            this.stageUltraTabPageControl.Name = "stageUltraTabPageControl";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.stageCheckedListBox, 0, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.MaximumSize = new System.Drawing.Size(402, 0);
            this.label1.MinimumSize = new System.Drawing.Size(0, 21);
            this.label1.Name = "label1";
            // 
            // stageCheckedListBox
            // 
            this.stageCheckedListBox.CheckOnClick = true;
            resources.ApplyResources(this.stageCheckedListBox, "stageCheckedListBox");
            this.stageCheckedListBox.Name = "stageCheckedListBox";
            this.stageCheckedListBox.Sorted = true;
            // 
            // connectionUltraTabPageControl
            // 
            this.connectionUltraTabPageControl.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.connectionUltraTabPageControl, "connectionUltraTabPageControl");
            this.connectionUltraTabPageControl.Name = "connectionUltraTabPageControl";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.useEmbeddedQueryCheckBox, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.connectionLabel, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.connectionComboBox, 0, 2);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // connectionLabel
            // 
            resources.ApplyResources(this.connectionLabel, "connectionLabel");
            this.connectionLabel.MaximumSize = new System.Drawing.Size(407, 0);
            this.connectionLabel.MinimumSize = new System.Drawing.Size(0, 21);
            this.connectionLabel.Name = "connectionLabel";
            // 
            // connectionComboBox
            // 
            this.connectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectionComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.connectionComboBox, "connectionComboBox");
            this.connectionComboBox.Name = "connectionComboBox";
            // 
            // parameterUltraTabPageControl
            // 
            this.parameterUltraTabPageControl.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.parameterUltraTabPageControl, "parameterUltraTabPageControl");
            this.parameterUltraTabPageControl.Name = "parameterUltraTabPageControl";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel6, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.uncheckAllBtn, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.parameterGrid, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.checkAllBtn, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // uncheckAllBtn
            // 
            resources.ApplyResources(this.uncheckAllBtn, "uncheckAllBtn");
            this.uncheckAllBtn.Name = "uncheckAllBtn";
            this.toolTip1.SetToolTip(this.uncheckAllBtn, resources.GetString("uncheckAllBtn.ToolTip"));
            // 
            // parameterGrid
            // 
            this.parameterGrid.AllowDrop = true;
            appearance.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance, "appearance1");
            appearance.ForceApplyResources = "FontData|";
            this.parameterGrid.DisplayLayout.Appearance = appearance;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.parameterGrid.DisplayLayout.Override.CellAppearance = appearance2;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.parameterGrid.DisplayLayout.Override.TemplateAddRowCellAppearance = appearance3;
            resources.ApplyResources(this.parameterGrid, "parameterGrid");
            this.parameterGrid.Name = "parameterGrid";
            this.tableLayoutPanel6.SetRowSpan(this.parameterGrid, 2);
            this.parameterGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.parameterGrid.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // checkAllBtn
            // 
            resources.ApplyResources(this.checkAllBtn, "checkAllBtn");
            this.checkAllBtn.Name = "checkAllBtn";
            this.toolTip1.SetToolTip(this.checkAllBtn, resources.GetString("checkAllBtn.ToolTip"));
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.reportFormatLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.useDataflowOptionCheckBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.reportFormatComboBox, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // reportFormatLabel
            // 
            resources.ApplyResources(this.reportFormatLabel, "reportFormatLabel");
            this.reportFormatLabel.Name = "reportFormatLabel";
            // 
            // useDataflowOptionCheckBox
            // 
            resources.ApplyResources(this.useDataflowOptionCheckBox, "useDataflowOptionCheckBox");
            this.tableLayoutPanel1.SetColumnSpan(this.useDataflowOptionCheckBox, 2);
            this.useDataflowOptionCheckBox.MinimumSize = new System.Drawing.Size(0, 17);
            this.useDataflowOptionCheckBox.Name = "useDataflowOptionCheckBox";
            this.useDataflowOptionCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.useDataflowOptionCheckBox.UseMnemonics = true;
            this.useDataflowOptionCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.useDataflowOptionCheckBox.CheckedChanged += new System.EventHandler(this.UseDataflowOptionCheckBox_CheckedChanged);
            // 
            // reportFormatComboBox
            // 
            this.reportFormatComboBox.DisplayGridLines = false;
            appearance4.BackColor = System.Drawing.SystemColors.Window;
            this.reportFormatComboBox.DisplayLayout.Appearance = appearance4;
            this.reportFormatComboBox.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            this.reportFormatComboBox.DisplayLayout.Override.CellAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.SystemColors.Window;
            this.reportFormatComboBox.DisplayLayout.Override.RowAppearance = appearance6;
            this.reportFormatComboBox.DisplayLayout.Override.TipStyleCell = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            this.reportFormatComboBox.DisplayLayout.Override.TipStyleScroll = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            this.reportFormatComboBox.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            resources.ApplyResources(this.reportFormatComboBox, "reportFormatComboBox");
            this.reportFormatComboBox.Name = "reportFormatComboBox";
            this.reportFormatComboBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.reportFormatComboBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabControl1.Controls.Add(this.stageUltraTabPageControl);
            this.tabControl1.Controls.Add(this.parameterUltraTabPageControl);
            this.tabControl1.Controls.Add(this.connectionUltraTabPageControl);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.Key = "Stages";
            ultraTab1.TabPage = this.stageUltraTabPageControl;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            ultraTab3.Key = "Connection";
            ultraTab3.TabPage = this.connectionUltraTabPageControl;
            resources.ApplyResources(ultraTab3, "ultraTab3");
            ultraTab3.ForceApplyResources = "";
            ultraTab2.TabPage = this.parameterUltraTabPageControl;
            resources.ApplyResources(ultraTab2, "ultraTab2");
            ultraTab2.ForceApplyResources = "";
            this.tabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab3,
            ultraTab2});
            this.tabControl1.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.tabControl1.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // useEmbeddedQueryCheckBox
            // 
            resources.ApplyResources(this.useEmbeddedQueryCheckBox, "useEmbeddedQueryCheckBox");
            this.tableLayoutPanel3.SetColumnSpan(this.useEmbeddedQueryCheckBox, 2);
            this.useEmbeddedQueryCheckBox.MinimumSize = new System.Drawing.Size(0, 17);
            this.useEmbeddedQueryCheckBox.Name = "useEmbeddedQueryCheckBox";
            this.useEmbeddedQueryCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.useEmbeddedQueryCheckBox.UseMnemonics = true;
            this.useEmbeddedQueryCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ReportControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl1);
            this.MinimumSize = new System.Drawing.Size(470, 410);
            this.Name = "ReportControl";
            this.stageUltraTabPageControl.ResumeLayout(false);
            this.stageUltraTabPageControl.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.connectionUltraTabPageControl.ResumeLayout(false);
            this.connectionUltraTabPageControl.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.parameterUltraTabPageControl.ResumeLayout(false);
            this.parameterUltraTabPageControl.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.useDataflowOptionCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportFormatComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.useEmbeddedQueryCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
