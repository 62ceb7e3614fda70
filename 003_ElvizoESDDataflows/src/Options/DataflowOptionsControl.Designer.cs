namespace Elvizo.ESD.Dataflows.Options
{
    partial class DataflowOptionsControl
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(NAME);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorLabel);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DESCRIPTION);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorDefaultValue);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(DataflowOptions.EditorTargets);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(MISSING_TARGETS);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowOptionsControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Dataflow Options", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(NAME);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorLabel);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DESCRIPTION);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorDefaultValue);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(DataflowOptions.EditorTargets);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(MISSING_TARGETS);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            this.dataflowOptionsDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.optionListGrid = new Elvizo.ESD.Controls.Grid();
            this.messageLabel = new Elvizo.ESD.Controls.Label();
            this.addButton = new Elvizo.ESD.Controls.Button();
            this.modifyButton = new Elvizo.ESD.Controls.Button();
            this.removeButton = new Elvizo.ESD.Controls.Button();
            this.warningLabel = new Elvizo.ESD.Controls.Label();
            this.warningPictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dataflowOptionsDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionListGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // dataflowOptionsDataSource
            // 
            ultraDataColumn1.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn2.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn3.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn4.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn5.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn6.DataType = typeof(bool);
            ultraDataColumn6.DefaultValue = false;
            ultraDataColumn6.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.dataflowOptionsDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5,
            ultraDataColumn6});
            this.dataflowOptionsDataSource.Band.Key = "Dataflow Options";
            // 
            // optionListGrid
            // 
            this.optionListGrid.AllowDrop = true;
            this.optionListGrid.Cursor = System.Windows.Forms.Cursors.Default;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.optionListGrid.DisplayLayout.Appearance = appearance1;
            this.optionListGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 149;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 173;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Hidden = true;
            ultraGridColumn3.Width = 97;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn4.Width = 99;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn5.Width = 231;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn6.Hidden = true;
            ultraGridColumn6.Width = 120;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6});
            this.optionListGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(242)))), ((int)(((byte)(255)))));
            appearance2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(166)))), ((int)(((byte)(224)))));
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(78)))), ((int)(((byte)(152)))));
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.optionListGrid.DisplayLayout.CaptionAppearance = appearance2;
            this.optionListGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.optionListGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.optionListGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.optionListGrid.DisplayLayout.Override.CellAppearance = appearance3;
            this.optionListGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.optionListGrid.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
            this.optionListGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.optionListGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.optionListGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance4.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.optionListGrid.DisplayLayout.Override.TemplateAddRowCellAppearance = appearance4;
            this.optionListGrid.DisplayLayout.RowConnectorColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(78)))), ((int)(((byte)(152)))));
            this.optionListGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.optionListGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.optionListGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.optionListGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.optionListGrid, "optionListGrid");
            this.optionListGrid.Name = "optionListGrid";
            this.tableLayoutPanel1.SetRowSpan(this.optionListGrid, 3);
            this.optionListGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.optionListGrid.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.optionListGrid.RowDoubleClicked += new Elvizo.ESD.Controls.Grid.RowDoubleClickedEventHandler(this.optionListGrid_RowDoubleClicked);
            // 
            // messageLabel
            // 
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.messageLabel, 2);
            this.messageLabel.Name = "messageLabel";
            // 
            // addButton
            // 
            resources.ApplyResources(this.addButton, "addButton");
            appearance5.BackColor = System.Drawing.SystemColors.Control;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.addButton.Appearance = appearance5;
            this.addButton.Name = "addButton";
            this.addButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.addButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.addButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // modifyButton
            // 
            appearance6.BackColor = System.Drawing.SystemColors.Control;
            appearance6.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.modifyButton.Appearance = appearance6;
            resources.ApplyResources(this.modifyButton, "modifyButton");
            this.modifyButton.MinimumSize = new System.Drawing.Size(75, 25);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.modifyButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.modifyButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // removeButton
            // 
            resources.ApplyResources(this.removeButton, "removeButton");
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            appearance7.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.removeButton.Appearance = appearance7;
            this.removeButton.Name = "removeButton";
            this.removeButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.removeButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.removeButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // warningLabel
            // 
            resources.ApplyResources(this.warningLabel, "warningLabel");
            this.warningLabel.Name = "warningLabel";
            // 
            // warningPictureBox
            // 
            resources.ApplyResources(this.warningPictureBox, "warningPictureBox");
            this.warningPictureBox.Name = "warningPictureBox";
            this.warningPictureBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.optionListGrid, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.addButton, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.modifyButton, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.removeButton, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.messageLabel, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.warningPictureBox);
            this.panel1.Controls.Add(this.warningLabel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // DataflowOptionsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(684, 368);
            this.Name = "DataflowOptionsControl";
            ((System.ComponentModel.ISupportInitialize)(this.dataflowOptionsDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionListGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        private Infragistics.Win.UltraWinDataSource.UltraDataSource dataflowOptionsDataSource;
        private Controls.Grid optionListGrid;
        private Controls.Label messageLabel;
        private Controls.Button addButton;
        private Controls.Button modifyButton;
        private Controls.Button removeButton;
        private Controls.Label warningLabel;
        private System.Windows.Forms.PictureBox warningPictureBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
    }
}
