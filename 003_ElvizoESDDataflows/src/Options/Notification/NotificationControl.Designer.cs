namespace Elvizo.ESD.Dataflows.Options.Notification
{
    partial class NotificationControl
    {
        private System.ComponentModel.IContainer components = null;

        System.Windows.Forms.Label toLabel;
        System.Windows.Forms.Label eventsLabel;
        System.Windows.Forms.Label messageLabel;
        Infragistics.Win.UltraWinEditors.UltraTextEditor toTextBox;
        Infragistics.Win.UltraWinEditors.UltraTextEditor messageTextBox;
        Infragistics.Win.UltraWinEditors.UltraTextEditor subjectTextBox;        
        Infragistics.Win.Misc.UltraDropDownButton fieldDropDownButton;
        System.Windows.Forms.ListBox fieldsListBox;
        Infragistics.Win.Misc.UltraPopupControlContainer fieldsListBoxPopupControlContainer;
        Infragistics.Win.UltraWinTree.UltraTree eventTree;

        System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;        
        public System.Windows.Forms.Label subjectLabel;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationControl));
            Infragistics.Win.UltraWinTree.Override ultraTree_Override = new Infragistics.Win.UltraWinTree.Override();
            this.toLabel = new System.Windows.Forms.Label();
            this.eventsLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.toTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.messageTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.subjectTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.subjectLabel = new System.Windows.Forms.Label();
            this.fieldDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
            this.fieldsListBoxPopupControlContainer = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.fieldsListBox = new System.Windows.Forms.ListBox();
            this.eventTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.toTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.messageTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.subjectTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventTree)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toLabel
            // 
            resources.ApplyResources(this.toLabel, "toLabel");
            this.toLabel.Name = "toLabel";
            // 
            // eventsLabel
            // 
            resources.ApplyResources(this.eventsLabel, "eventsLabel");
            this.eventsLabel.Name = "eventsLabel";
            // 
            // messageLabel
            // 
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.messageLabel.Name = "messageLabel";
            // 
            // toTextBox
            // 
            resources.ApplyResources(this.toTextBox, "toTextBox");
            this.toTextBox.HideSelection = false;
            this.toTextBox.Name = "toTextBox";
            this.toTextBox.Enter += new System.EventHandler(this.toTextBox_Enter);
            this.toTextBox.Leave += new System.EventHandler(this.toTextBox_Leave);
            // 
            // messageTextBox
            // 
            this.messageTextBox.AcceptsReturn = true;
            this.messageTextBox.AcceptsTab = true;
            resources.ApplyResources(this.messageTextBox, "messageTextBox");
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this.messageTextBox.BeforeExitEditMode += new Infragistics.Win.BeforeExitEditModeEventHandler(this.messageTextBox_BeforeExitEditMode);
            this.messageTextBox.Enter += new System.EventHandler(this.messageTextBox_Enter);
            // 
            // subjectTextBox
            // 
            resources.ApplyResources(this.subjectTextBox, "subjectTextBox");
            this.subjectTextBox.Name = "subjectTextBox";
            this.subjectTextBox.BeforeExitEditMode += new Infragistics.Win.BeforeExitEditModeEventHandler(this.subjectTextBox_BeforeExitEditMode);
            this.subjectTextBox.Enter += new System.EventHandler(this.subjectTextBox_Enter);
            // 
            // subjectLabel
            // 
            resources.ApplyResources(this.subjectLabel, "subjectLabel");
            this.subjectLabel.Name = "subjectLabel";
            // 
            // fieldDropDownButton
            // 
            this.fieldDropDownButton.AcceptsFocus = false;
            resources.ApplyResources(this.fieldDropDownButton, "fieldDropDownButton");
            this.fieldDropDownButton.Name = "fieldDropDownButton";
            this.fieldDropDownButton.PopupItemKey = "fieldsListBox";
            this.fieldDropDownButton.PopupItemProvider = this.fieldsListBoxPopupControlContainer;
            this.fieldDropDownButton.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
            // 
            // fieldsListBoxPopupControlContainer
            // 
            this.fieldsListBoxPopupControlContainer.PopupControl = this.fieldsListBox;
            // 
            // fieldsListBox
            // 
            resources.ApplyResources(this.fieldsListBox, "fieldsListBox");
            this.fieldsListBox.FormattingEnabled = true;
            this.fieldsListBox.Name = "fieldsListBox";
            this.fieldsListBox.Click += new System.EventHandler(this.fieldsListBox_Click);
            // 
            // eventTree
            // 
            resources.ApplyResources(this.eventTree, "eventTree");
            this.eventTree.Name = "eventTree";
            ultraTree_Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            ultraTree_Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.ExtendedAutoDrag;
            ultraTree_Override.ShowExpansionIndicator = Infragistics.Win.UltraWinTree.ShowExpansionIndicator.CheckOnDisplay;
            this.eventTree.Override = ultraTree_Override;
            this.eventTree.ShowRootLines = false;
            this.eventTree.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.eventTree_AfterCheck);
            this.eventTree.BeforeCollapse += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.eventTree_BeforeCollapse);
            this.eventTree.Enter += new System.EventHandler(this.eventTree_Enter);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.toLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.eventTree, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.toTextBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.eventsLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.subjectTextBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.subjectLabel, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.Controls.Add(this.fieldDropDownButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.messageLabel, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // NotificationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.fieldsListBox);
            this.Controls.Add(this.messageTextBox);
            this.MinimumSize = new System.Drawing.Size(600, 445);
            this.Name = "NotificationControl";
            ((System.ComponentModel.ISupportInitialize)(this.toTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.messageTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.subjectTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventTree)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }
}
