using System.Windows.Forms;

using Elvizo.ESD.Dataflows.BuiltIns.Inspection;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Dataflows.BuiltIns.Views
{
    /// <summary>
    /// Output control view.
    /// </summary>
    [HelpTopic]
    public class DataflowOutputControl : Elvizo.ESD.Controls.UserControl, IHelpTopic, IHelpPrefix
    {
        /// <summary>
        /// Input field view control.
        /// </summary>
        private DataflowInterfaceViewControl inputFieldControl;

        /// <summary>
        /// Inspection input control.
        /// </summary>
        private DataflowInterfaceInspectionInputControl inspectionInputControl;

        /// <summary>
        /// InitializeComponent never assigns components, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageInputField;

        /// <summary>
        /// Gets the input field view control.
        /// </summary>
        public DataflowInterfaceViewControl InputFieldControl
        {
            get { return inputFieldControl; }
        }

        /// <summary>
        /// Gets the inspection input control.
        /// </summary>
        public DataflowInterfaceInspectionInputControl InspectionInputControl
        {
            // Never assigned in this class, so it is always null. DataflowInterfaceView relies on
            // that, because output views have no inspection tab.
            get { return inspectionInputControl; }
        }

        /// <summary>
        /// Gets or sets whether Inspection is initialized.
        /// </summary>
        public bool IsInitializedInspection { get; set; }

        public string Topic
        {
            get { return "Output.html"; }
        }

        public bool HasPrefix
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataflowOutputControl"/> class.
        /// </summary>
        public DataflowOutputControl()
        {
            InitializeComponent();

            // add input field view control to tab page
            inputFieldControl = new DataflowInterfaceViewControl();
            // Must follow InitializeComponent, because tabPageInputField only exists after that
            // call.
            tabPageInputField.Controls.Add(inputFieldControl);
            // Dock Fill makes the field view take the whole tab page.
            inputFieldControl.Dock = DockStyle.Fill;
        }

        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
        }

        /// <summary>
        /// Updates the inspection grid schema.
        /// </summary>
        private void UpdateInspectionInputGridSchema()
        {
            // don't rebuild if we don't have to
            if (!IsInitializedInspection || inputFieldControl.Dirty || inspectionInputControl.GridDataSource == null)
            {
                inspectionInputControl.SetInputGridSchema(inputFieldControl.GetCheckedFields(), inputFieldControl.GetAllFields(), inputFieldControl.FieldsModified);
                // Reset after being passed on, so the next rebuild only sees changes made since
                // this one.
                inputFieldControl.FieldsModified = false;    
            }
            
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowOutputControl));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageInputField = new System.Windows.Forms.TabPage();
            this.tabControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageInputField);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Selecting);
            // 
            // tabPageInputField
            // 
            resources.ApplyResources(this.tabPageInputField, "tabPageInputField");
            this.tabPageInputField.Name = "tabPageInputField";
            this.tabPageInputField.UseVisualStyleBackColor = true;
            // 
            // DataflowOutputControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl1);
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "DataflowOutputControl";
            this.tabControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
