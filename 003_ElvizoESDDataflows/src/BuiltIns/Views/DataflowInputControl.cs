using System;
using System.Windows.Forms;

using Elvizo.ESD.Dataflows.BuiltIns.Inspection;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Dataflows.BuiltIns.Views
{
    /// <summary>
    /// Input control view.
    /// </summary>
    [HelpTopic]
    public class DataflowInputControl : Elvizo.ESD.Controls.UserControl, IHelpTopic, IHelpPrefix
    {
        /// <summary>
        /// Input field view control.
        /// </summary>
        private DataflowInterfaceViewControl inputFieldControl;

        /// <summary>
        /// Inspection input view control.
        /// </summary>
        private DataflowInterfaceInspectionInputControl inspectionInputControl;

        /// <summary>
        /// InitializeComponent never assigns components, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageInspectionInput;
        private System.Windows.Forms.TabPage tabPageInputField;

        /// <summary>
        /// Gets the input field view control.
        /// </summary>
        public DataflowInterfaceViewControl InputFieldControl 
        {
            get { return inputFieldControl; }
        }
        
        /// <summary>
        /// Gets the inspection input view control.
        /// </summary>
        public DataflowInterfaceInspectionInputControl InspectionInputControl 
        { 
            get { return inspectionInputControl; } 
        }

        /// <summary>
        /// Gets or sets whether Inspection is initialized.
        /// </summary>
        public bool IsInitializedInspection { get; set; }

        public string Topic
        {
            get { return "Input.html"; }
        }

        public bool HasPrefix
        {
            get { return true; }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataflowInputControl"/> class.
        /// </summary>
        public DataflowInputControl()
        {
            InitializeComponent();

            // Both child controls are created after InitializeComponent, because their tab pages
            // only exist after that call.
            inputFieldControl = new DataflowInterfaceViewControl();
            tabPageInputField.Controls.Add(inputFieldControl);
            inputFieldControl.Dock = DockStyle.Fill;
            
            // add inspection input control to tab page
            inspectionInputControl = new DataflowInterfaceInspectionInputControl();
            tabPageInspectionInput.Controls.Add(inspectionInputControl);
            inspectionInputControl.Dock = DockStyle.Fill;
            // False forces the grid schema to be built the first time the inspection tab is
            // entered.
            IsInitializedInspection = false;
        }

        #endregion 

        /// <summary>
        /// Gets or sets whether TabPageInputField is enabled.
        /// </summary>
        public bool TabPageInputFieldEnabled
        {
            // Disabling a tab page disables every control on it. IsReadOnly uses this to lock the
            // field view.
            get { return tabPageInputField.Enabled; }
            set { tabPageInputField.Enabled = value; }
        }

        /// <summary>
        /// Called when the Inspection Input tab page is entered.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args.</param>
        private void OnInspectionInputTabPageEnter(object sender, EventArgs e)
        {
            // The schema is refreshed before focus moves, so the grid reflects the current field
            // selection when shown.
            UpdateInspectionInputGridSchema();
            inspectionInputControl.SetFocus();
        }

        /// <summary>
        /// Updates the inspection grid schema.
        /// </summary>
        private void UpdateInspectionInputGridSchema()
        {
            // don't rebuild if we don't have to
            if (!IsInitializedInspection || inputFieldControl.Dirty || inspectionInputControl.GridDataSource == null)
            {
                // Rebuilds only when the grid has not been built, the fields have changed, or the
                // grid has no data source. Otherwise the sample data already entered is kept.
                inspectionInputControl.SetInputGridSchema(inputFieldControl.GetCheckedFields(), inputFieldControl.GetAllFields(), inputFieldControl.FieldsModified);
                // Reset after being passed on, so the next rebuild only sees changes made since
                // this one.
                inputFieldControl.FieldsModified = false;    
            }
            
            // Set even when the rebuild is skipped, so later entries rebuild only on changes.
            IsInitializedInspection = true;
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowInputControl));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageInputField = new System.Windows.Forms.TabPage();
            this.tabPageInspectionInput = new System.Windows.Forms.TabPage();
            this.tabControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageInputField);
            this.tabControl1.Controls.Add(this.tabPageInspectionInput);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageInputField
            // 
            resources.ApplyResources(this.tabPageInputField, "tabPageInputField");
            this.tabPageInputField.Name = "tabPageInputField";
            this.tabPageInputField.UseVisualStyleBackColor = true;
            // 
            // tabPageInspectionInput
            // 
            resources.ApplyResources(this.tabPageInspectionInput, "tabPageInspectionInput");
            this.tabPageInspectionInput.Name = "tabPageInspectionInput";
            this.tabPageInspectionInput.UseVisualStyleBackColor = true;
            this.tabPageInspectionInput.Enter += new System.EventHandler(this.OnInspectionInputTabPageEnter);
            // 
            // DataflowInputControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl1);
            this.MinimumSize = new System.Drawing.Size(610, 420);
            this.Name = "DataflowInputControl";
            this.tabControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
