namespace Elvizo.ESD.Dataflows.Stages.Views.RemoteOptions
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    using Elvizo.ESD.Controls;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
    using Elvizo.ESD.SAL.DataTypes;

    /// <summary>
    /// Shows a local/remote routing choice and a server list. Any user change sets
    /// isRoutingchanged, and read-only mode disables every input.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "UI Control")]
    [HelpTopic]
    public class RemoteServiceOptionsControl : System.Windows.Forms.UserControl, IHelpTopic, IHelpPrefix
    {
        #region Fields
        /// <summary>
        /// Written only by the ReadOnly setter. EnableLocal reads it so that the local button stays
        /// disabled while the control is read-only.
        /// </summary>
        private bool readOnly;
        private bool isRoutingchanged;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton localRadioButton;
        private System.Windows.Forms.RadioButton remoteRadioButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox remoteComboBox;
        private Elvizo.ESD.Controls.BevelLabel groupLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        #endregion

        /// <summary>
        /// Create a new instance of the remote service control.
        /// </summary>
        public RemoteServiceOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the stage is readonly.
        /// </summary>
        /// <value>True if the state is readonly, otherwise false.</value>
        public bool ReadOnly
        {
            // There is no getter. Clearing read-only enables the local button unconditionally, so
            // set EnableLocal after ReadOnly to keep local unavailable.
            set
            {
                this.readOnly = value;
                this.localRadioButton.Enabled = !this.readOnly;
                this.remoteRadioButton.Enabled = !this.readOnly;
                this.remoteComboBox.Enabled = !this.readOnly;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the local routing radio button is enabled or disabled.
        /// </summary>
        public bool EnableLocal
        {
            get
            {
                return this.localRadioButton.Enabled;
            }

            set
            {
                // The getter reports the real Enabled state, so it returns false while read-only
                // even if true was assigned.
                this.localRadioButton.Enabled = value && !this.readOnly;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the node is routing local. 
        /// </summary>
        /// <value>True if routing local, otherwise false.</value>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "User Control")]
        public bool RoutingLocal 
        {
            get 
            {
                return this.localRadioButton.Checked;
            }

            set
            {
                // The two buttons share one parent, so checking one unchecks the other. Its
                // CheckedChanged handler then sets isRoutingchanged to true.
                this.localRadioButton.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the node is routing remote. 
        /// </summary>
        /// <value>True if routing remote, otherwise false.</value>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "User Control")]
        public bool RoutingRemote
        {
            get 
            { 
                return this.remoteRadioButton.Checked; 
            }

            set
            {
                this.remoteRadioButton.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected remote server.
        /// </summary>
        public serverStageDefaults RemoteServer
        {
            get
            {
                // Returns null when nothing is selected or the selected item is not a
                // serverStageDefaults.
                return this.remoteComboBox.SelectedItem as serverStageDefaults;
            }

            set
            {
                // A selection change raises SelectedIndexChanged, which marks routing as changed.
                this.remoteComboBox.SelectedItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the IsRoutingchanged flag.
        /// </summary>
        public bool IsRoutingchanged
        {
            get { return this.isRoutingchanged; }
            set { this.isRoutingchanged = value; }
        }

        /// <summary>
        /// Initialize all remote stage defaults to the user interface.
        /// </summary>
        /// <param name="serverStageDefaultsCollection">The server stage defaults to intiialize to the user interface.</param>
        public void InitializeRemoteServers(ServerStageDefaultsCollection serverStageDefaultsCollection)
        {
            // A null or empty collection leaves the current list and selection untouched.
            if (serverStageDefaultsCollection != null && serverStageDefaultsCollection.Count > 0)
            {
                this.remoteComboBox.BeginUpdate();
                // Assigning DataSource and SelectedIndex can raise SelectedIndexChanged, which
                // sets isRoutingchanged even though the user did nothing.
                this.remoteComboBox.DataSource = serverStageDefaultsCollection;
                // Must name the serverStageDefaults member that holds the server's name, the same
                // one the model reads for titles.
                this.remoteComboBox.DisplayMember = "serverName";
                this.remoteComboBox.SelectedIndex = 0;
                this.remoteComboBox.EndUpdate();
            }
        }

        /// <summary>
        /// Handles the OnCheckChanged event for the local radio button.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event args.</param>
        private void localRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The button being unchecked also raises this event but is ignored, so each switch
            // sets the flag once.
            if (this.localRadioButton.Checked)
            {
                this.EnableRemoteControls(false);
                this.isRoutingchanged = true;
            }
        }

        /// <summary>
        /// Handles the OnCheckChanged event for the remote radio button.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event args.</param>
        private void remoteRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.remoteRadioButton.Checked)
            {
                this.EnableRemoteControls(true);
                this.isRoutingchanged = true;
            }
        }

        /// <summary>
        /// Enables the remote control.
        /// </summary>
        /// <param name="enable">A boolean indicating whether the control is to be enabled.</param>
        private void EnableRemoteControls(bool enable)
        {
            // Disabling the panel also disables the server combo and labels inside it.
            this.panel1.Enabled = enable;
        }

        /// <summary>
        /// Handles the OnSelectedIndexChanged event for the server combo box.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event args.</param>
        private void remoteComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic selections count as well as user ones.
            this.isRoutingchanged = true;
        }

        #region IHelpTopic Members

        /// <summary>
        /// Gets help topic for this view.
        /// </summary>
        public string Topic
        {
            get { return @"Routing_Button.html"; }
        }

        /// <summary>
        /// Gets a boolean indicating whether there is a help prefix for this topic.
        /// </summary>
        public bool HasPrefix
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">True to release managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            // The shown code never assigns components, so it may be null here.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The remote button is checked before its handler is attached. The control therefore
        /// starts on remote with the server panel enabled and isRoutingchanged false.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteServiceOptionsControl));
            this.localRadioButton = new System.Windows.Forms.RadioButton();
            this.remoteRadioButton = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.remoteComboBox = new System.Windows.Forms.ComboBox();
            this.groupLabel = new Elvizo.ESD.Controls.BevelLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // localRadioButton
            // 
            resources.ApplyResources(this.localRadioButton, "localRadioButton");
            this.localRadioButton.Name = "localRadioButton";
            this.localRadioButton.UseVisualStyleBackColor = true;
            this.localRadioButton.CheckedChanged += new System.EventHandler(this.localRadioButton_CheckedChanged);
            // 
            // remoteRadioButton
            // 
            resources.ApplyResources(this.remoteRadioButton, "remoteRadioButton");
            this.remoteRadioButton.Checked = true;
            this.remoteRadioButton.Name = "remoteRadioButton";
            this.remoteRadioButton.TabStop = true;
            this.remoteRadioButton.UseVisualStyleBackColor = true;
            this.remoteRadioButton.CheckedChanged += new System.EventHandler(this.remoteRadioButton_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.remoteComboBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // remoteComboBox
            // 
            resources.ApplyResources(this.remoteComboBox, "remoteComboBox");
            this.remoteComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.remoteComboBox.FormattingEnabled = true;
            this.remoteComboBox.Name = "remoteComboBox";
            this.remoteComboBox.SelectedIndexChanged += new System.EventHandler(this.remoteComboBox_SelectedIndexChanged);
            // 
            // groupLabel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.groupLabel, 2);
            resources.ApplyResources(this.groupLabel, "groupLabel");
            this.groupLabel.Name = "groupLabel";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.MinimumSize = new System.Drawing.Size(0, 21);
            this.label3.Name = "label3";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.localRadioButton, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.remoteRadioButton, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // RemoteServiceOptionsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel2);
            this.MinimumSize = new System.Drawing.Size(303, 136);
            this.Name = "RemoteServiceOptionsControl";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
