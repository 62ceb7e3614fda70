/*
 * Modal dialog that asks for a service ID, with an instruction label, a text field, an optional
 * Exposed check box and OK and Cancel buttons. The caller fills the field through SetEditorText
 * and shows or hides the check box through AllowExposed. After the dialog closes with OK,
 * ServiceID holds the text as typed and Exposed holds the check box state. OK closes the dialog
 * only when the text is not blank.
 */
using System;
using System.Windows.Forms;
using log4net;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
using Elvizo.ESD.Controls;
using Button = System.Windows.Forms.Button;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving
{
    public class ServiceIDDialog : ThemeForm
    {
        private ESD.Controls.Label informationLabel;
        private Button okButton;
        private Button cancelButton;
        private TextEditor nameTextEditor;
        private System.ComponentModel.IContainer components;
        private Elvizo.ESD.Controls.CheckBox exposedCheckbox;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private string serviceID;
        public ServiceIDDialog()
        {
            InitializeComponent();
            // Both buttons are widened to the wider of the two, so their widths match whatever the
            // resources give them; for example, widths 75 and 90 both become 90.
            int buttonWidth = 0;
            if (okButton.Width > buttonWidth)
            {
                buttonWidth = okButton.Width;
            }
            if (cancelButton.Width > buttonWidth)
            {
                buttonWidth = cancelButton.Width;
            }
            okButton.Width = buttonWidth;
            cancelButton.Width = buttonWidth;

            this.Icon = ESD.Controls.ImageHelper.GetAppIcon();
        }
        #region Properties
        
        /// <summary>
        /// Determine if the checkbox is visible or not.
        /// </summary>
        public bool AllowExposed
        {
            set { exposedCheckbox.Visible = value; }
        }

        /// <summary>
        /// Sets the text for the checkbox.
        /// </summary>
        public string ExposeCheckBoxText
        {
            set { exposedCheckbox.Text = value; }
        }

        /// <summary>
        /// Sets the instruction text of the dialog.
        /// </summary>
        public string InformationLabel
        {
            set { informationLabel.Text = value; }
        }

        /// <summary>
        /// The ID for the new service.
        /// </summary>
        public string ServiceID
        {
            get { return serviceID; }
            // Setting ServiceID does not change the text field; SetEditorText does that.
            set { serviceID = value; }
        }

        public bool Exposed
        {
            get { return exposedCheckbox.Checked; }
            set { exposedCheckbox.Checked = value; }
        }
        #endregion

        #region Overriden methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region WinFormDesigner generated Methods
        /// <summary>
        /// The OK button has no DialogResult of its own, so OK and Enter close the form only
        /// through OnOKButtonClick. Cancel carries DialogResult.Cancel and is also the Escape
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceIDDialog));
            this.informationLabel = new ESD.Controls.Label();
            this.nameTextEditor = new ESD.Controls.TextEditor();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.exposedCheckbox = new Elvizo.ESD.Controls.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.nameTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exposedCheckbox)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // informationLabel
            // 
            resources.ApplyResources(this.informationLabel, "informationLabel");
            this.informationLabel.Name = "informationLabel";
            // 
            // nameTextEditor
            // 
            resources.ApplyResources(this.nameTextEditor, "nameTextEditor");
            this.nameTextEditor.Name = "nameTextEditor";
            this.nameTextEditor.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.nameTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.MinimumSize = new System.Drawing.Size(75, 25);
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.OnOKButtonClick);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.MinimumSize = new System.Drawing.Size(75, 25);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // exposedCheckbox
            // 
            resources.ApplyResources(this.exposedCheckbox, "exposedCheckbox");
            this.exposedCheckbox.Name = "exposedCheckbox";
            this.exposedCheckbox.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.exposedCheckbox.UseMnemonics = true;
            this.exposedCheckbox.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.informationLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.exposedCheckbox, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.nameTextEditor, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancelButton);
            this.flowLayoutPanel1.Controls.Add(this.okButton);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // ServiceIDDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServiceIDDialog";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ServiceIDDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nameTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exposedCheckbox)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Blank means empty after trimming. The warning reuses the instruction text as its message
        /// and the dialog title as its caption.
        /// </summary>
        private bool ValidateID()
        {
            bool valid = true;
            // check if name is valid
            if (nameTextEditor.Text.Trim() == String.Empty)
            {
                ESD.CM.MessageBox.Show(informationLabel.Text,
                                       this.Text,
                                       ESD.CM.MessageButtons.OK,
                                       ESD.CM.MessageIcon.Exclamation);
                valid = false;
                return valid;
            }
            return valid;
        }

        private void OnOKButtonClick(object sender, EventArgs e)
        {
            // A blank ID leaves DialogResult unset, so the dialog stays open for another try.
            if (!ValidateID()) return;
            // The text is stored untrimmed, since trimming is only used for the blank check.
            // Setting DialogResult to OK then closes the modal dialog.
            serviceID = nameTextEditor.Text;
            DialogResult = DialogResult.OK;
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        public void SetEditorText(string editorText)
        {
            nameTextEditor.Text = editorText;
        }

        private void ServiceIDDialog_Load(object sender, EventArgs e)
        {
        }
    }
}
