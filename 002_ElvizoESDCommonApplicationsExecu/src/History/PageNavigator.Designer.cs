namespace Elvizo.ESD.Common.Applications.Execution.History
{
    partial class PageNavigator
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageNavigator));
            this.toolStripRowsPerPage = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelRowsPerPage = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxRowsPerPage = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripShowingRecords = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelCount = new System.Windows.Forms.ToolStripLabel();
            this.bindingNavigatorMain = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripRowsPerPage.SuspendLayout();
            this.toolStripShowingRecords.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigatorMain)).BeginInit();
            this.bindingNavigatorMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripRowsPerPage
            // 
            this.toolStripRowsPerPage.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripRowsPerPage.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripRowsPerPage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelRowsPerPage,
            this.toolStripComboBoxRowsPerPage});
            this.toolStripRowsPerPage.Location = new System.Drawing.Point(245, 0);
            this.toolStripRowsPerPage.Name = "toolStripRowsPerPage";
            this.toolStripRowsPerPage.Size = new System.Drawing.Size(195, 25);
            this.toolStripRowsPerPage.TabIndex = 2;
            this.toolStripRowsPerPage.Text = "toolStrip2";
            // 
            // toolStripLabelRowsPerPage
            // 
            this.toolStripLabelRowsPerPage.Name = "toolStripLabelRowsPerPage";
            this.toolStripLabelRowsPerPage.Size = new System.Drawing.Size(84, 22);
            this.toolStripLabelRowsPerPage.Text = "Rows per page";
            // 
            // toolStripComboBoxRowsPerPage
            // 
            this.toolStripComboBoxRowsPerPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxRowsPerPage.DropDownWidth = 36;
            this.toolStripComboBoxRowsPerPage.Name = "toolStripComboBoxRowsPerPage";
            this.toolStripComboBoxRowsPerPage.Size = new System.Drawing.Size(75, 25);
            this.toolStripComboBoxRowsPerPage.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxRowsPerPage_SelectedIndexChanged);
            // 
            // toolStripShowingRecords
            // 
            this.toolStripShowingRecords.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripShowingRecords.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripShowingRecords.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelCount});
            this.toolStripShowingRecords.Location = new System.Drawing.Point(0, 0);
            this.toolStripShowingRecords.Name = "toolStripShowingRecords";
            this.toolStripShowingRecords.Size = new System.Drawing.Size(112, 25);
            this.toolStripShowingRecords.TabIndex = 1;
            this.toolStripShowingRecords.Text = "toolStrip1";
            // 
            // toolStripLabelCount
            // 
            this.toolStripLabelCount.Name = "toolStripLabelCount";
            this.toolStripLabelCount.Size = new System.Drawing.Size(109, 22);
            this.toolStripLabelCount.Text = "Showing of records";
            // 
            // bindingNavigatorMain
            // 
            this.bindingNavigatorMain.AddNewItem = null;
            this.bindingNavigatorMain.CountItem = null;
            this.bindingNavigatorMain.DeleteItem = null;
            this.bindingNavigatorMain.Dock = System.Windows.Forms.DockStyle.None;
            this.bindingNavigatorMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.bindingNavigatorMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorSeparator,
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMovePreviousItem,
            this.bindingNavigatorSeparator1,
            this.bindingNavigatorMoveNextItem,
            this.bindingNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2});
            this.bindingNavigatorMain.Location = new System.Drawing.Point(540, 0);
            this.bindingNavigatorMain.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
            this.bindingNavigatorMain.MoveLastItem = this.bindingNavigatorMoveLastItem;
            this.bindingNavigatorMain.MoveNextItem = this.bindingNavigatorMoveNextItem;
            this.bindingNavigatorMain.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
            this.bindingNavigatorMain.Name = "bindingNavigatorMain";
            this.bindingNavigatorMain.PositionItem = null;
            this.bindingNavigatorMain.Size = new System.Drawing.Size(113, 25);
            this.bindingNavigatorMain.TabIndex = 0;
            this.bindingNavigatorMain.Text = "bindingNavigator1";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // bindingNavigatorMoveFirstItem
            // 
            this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveFirstItem.Image")));
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            this.bindingNavigatorMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveFirstItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveFirstItem.Text = "Move first";
            this.bindingNavigatorMoveFirstItem.Click += new System.EventHandler(this.bindingNavigatorMoveFirstItem_Click);
            // 
            // bindingNavigatorMovePreviousItem
            // 
            this.bindingNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMovePreviousItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMovePreviousItem.Image")));
            this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
            this.bindingNavigatorMovePreviousItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMovePreviousItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMovePreviousItem.Text = "Move previous";
            this.bindingNavigatorMovePreviousItem.Click += new System.EventHandler(this.bindingNavigatorMovePreviousItem_Click);
            // 
            // bindingNavigatorSeparator1
            // 
            this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
            this.bindingNavigatorSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // bindingNavigatorMoveNextItem
            // 
            this.bindingNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveNextItem.Image")));
            this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
            this.bindingNavigatorMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveNextItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveNextItem.Text = "Move next";
            this.bindingNavigatorMoveNextItem.Click += new System.EventHandler(this.bindingNavigatorMoveNextItem_Click);
            // 
            // bindingNavigatorMoveLastItem
            // 
            this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveLastItem.Image")));
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            this.bindingNavigatorMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveLastItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveLastItem.Text = "Move last";
            this.bindingNavigatorMoveLastItem.Click += new System.EventHandler(this.bindingNavigatorMoveLastItem_Click);
            // 
            // bindingNavigatorSeparator2
            // 
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            this.bindingNavigatorSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // PageNavigator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bindingNavigatorMain);
            this.Controls.Add(this.toolStripRowsPerPage);
            this.Controls.Add(this.toolStripShowingRecords);
            this.Name = "PageNavigator";
            this.Size = new System.Drawing.Size(681, 28);
            this.toolStripRowsPerPage.ResumeLayout(false);
            this.toolStripRowsPerPage.PerformLayout();
            this.toolStripShowingRecords.ResumeLayout(false);
            this.toolStripShowingRecords.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigatorMain)).EndInit();
            this.bindingNavigatorMain.ResumeLayout(false);
            this.bindingNavigatorMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripRowsPerPage;
        private System.Windows.Forms.ToolStripLabel toolStripLabelRowsPerPage;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxRowsPerPage;
        private System.Windows.Forms.ToolStrip toolStripShowingRecords;
        private System.Windows.Forms.ToolStripLabel toolStripLabelCount;
        private System.Windows.Forms.BindingNavigator bindingNavigatorMain;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveFirstItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMovePreviousItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator1;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveNextItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveLastItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator2;
    }
}
