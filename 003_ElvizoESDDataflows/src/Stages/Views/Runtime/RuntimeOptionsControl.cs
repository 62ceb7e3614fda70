/*
 * A WinForms panel for a dataflow node's run-time settings. It offers three mutually exclusive
 * modes (local, distributed, remote) as radio buttons, and each mode unlocks its own group of
 * inputs. The owning view pushes model values in through the public properties and reads them back
 * out. The capability flags HasLocal, IsDistributable and IsRemotable are kept in the radios'
 * Enabled state, not in fields. The CheckedChanged handlers and the ReadOnly setter both grey out
 * the groups that don't apply through the three Enable*Options helpers, and GroupFieldName and
 * RemoteServer select from lists bound by Initialize and InitializeRemoteServers.
 */
namespace Elvizo.ESD.Dataflows.Stages.Views.Runtime
{
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
    using Elvizo.ESD.SAL.DataTypes;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    [HelpTopic]
    public class RuntimeOptionsControl : UserControl, IHelpTopic
    {
        /// <summary>
        /// Holds the last value given to ReadOnly; there is no getter, and the setter computes all
        /// enablement from it at once.
        /// </summary>
        private bool readOnly;

        #region Control Properties
        /// <summary>
        /// Write-only. A mode's radio is re-enabled or disabled only when it is not the checked
        /// one, so the current selection stays visible. A mode's inputs are enabled only when the
        /// control is not read-only, the mode is allowed and it is selected. Example: setting
        /// read-only with Distributed checked disables the Local and Remote radios and greys the
        /// microflow, batch size and group field inputs, while the Distributed radio keeps its
        /// state.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                bool wasDistributed = Distributed;//save this here because now we are changing the state, it determines whether we show the distribution widget

                this.readOnly = value;

                if (!Local)
                {
                    // HasLocal reads this same Enabled flag, so the value written here also
                    // becomes what HasLocal reports afterwards.
                    radioButtonLocal.Enabled = !this.readOnly && HasLocal;
                }

                this.EnableLocalOptions(!this.readOnly && Local && HasLocal);
                
                if (!Distributed)
                {
                    radioButtonDistributed.Enabled = !this.readOnly && IsDistributable;
                }

                this.EnableDistributedOptions(!this.readOnly && this.IsDistributable && wasDistributed);

                if(!Remote)
                {
                    radioButtonRemote.Enabled = !this.readOnly && IsRemotable;
                }

                this.EnableRemoteOptions(!this.readOnly && IsRemotable && Remote);
            }
        }

        /// <summary>
        /// All three radios share tableLayoutPanel1, so checking this one unchecks Distributed and
        /// Remote and fires OnRadioButtonLocalCheckedChanged.
        /// </summary>
        public bool Local
        {
            get
            {
                return this.radioButtonLocal.Checked;
            }
            set
            {
                this.radioButtonLocal.Checked = value;
            }
        }

        /// <summary>
        /// Stored as the Local radio's Enabled flag, so anything that disables that radio changes
        /// this value too.
        /// </summary>
        public bool HasLocal
        {
            get
            {
                return this.radioButtonLocal.Enabled;
            }
            set
            {
                this.radioButtonLocal.Enabled = value;
            }
        }

        /// <summary>
        /// Only EnableLocalOptions reads this. When it is false, the instance editor stays greyed
        /// even in local mode, though its label is enabled.
        /// </summary>
        public bool HasRuntimeInstances { get; set; }

        /// <summary>
        /// NumericUpDown.Value throws ArgumentOutOfRangeException outside the 1 to 64 range set in
        /// InitializeComponent, so callers must stay in that range. NumMicroFlow has the same
        /// limits.
        /// </summary>
        public int RuntimeInstances
        {
            get
            {
                return Convert.ToInt32(this.runtimeInstancesNumericEditor.Value);
            }
            set
            {
                this.runtimeInstancesNumericEditor.Value = value;
            }
        }

        public bool IsDistributable
        {
            get
            {
                return this.radioButtonDistributed.Enabled;
            }
            set
            {
                this.radioButtonDistributed.Enabled = value;
            }
        }

        public bool Distributed
        {
            get
            {
                return this.radioButtonDistributed.Checked;
            }
            set
            {
                this.radioButtonDistributed.Checked = value;
            }
        }

        public int NumMicroFlow
        {
            get
            {
                return Convert.ToInt32(this.NumMicroflowEditor.Value);
            }
            set
            {
                this.NumMicroflowEditor.Value = value;
            }
        }

        /// <summary>
        /// The editor's minimum is 1 and its designer default is 10000; assigning a value below 1
        /// throws.
        /// </summary>
        public int BatchSize
        {
            get
            {
                return Convert.ToInt32(this.batchSizeEditor.Value);
            }
            set
            {
                this.batchSizeEditor.Value = value;
            }
        }

        /// <summary>
        /// Returns null unless the checkbox is ticked and an item is selected, and the as cast also
        /// yields null for a non-string item. The setter ticks the box for a non-empty name and
        /// unticks it for null or empty, which fires OnGroupFieldNameCheckBoxCheckedChanged.
        /// Unticking leaves the old selection in the combo, but the getter still returns null.
        /// </summary>
        public string GroupFieldName
        {
            get
            {
                string result = null;
                
                if(groupFieldNameCheckBox.Checked && groupFieldCombo.SelectedItem != null)
                {
                    result = groupFieldCombo.SelectedItem as string;
                }

                return result;
            }
            set
            {
                if(!String.IsNullOrEmpty(value))
                {
                    groupFieldNameCheckBox.Checked = true;
                    groupFieldCombo.SelectedItem = value;
                }
                else
                {
                    groupFieldNameCheckBox.Checked = false;
                }
            }
        }

        public bool Remote
        {
            get
            {
                return this.radioButtonRemote.Checked;
            }

            set
            {
                this.radioButtonRemote.Checked = value;
            }
        }

        public bool IsRemotable
        {
            get
            {
                return this.radioButtonRemote.Enabled;
            }

            set
            {
                this.radioButtonRemote.Enabled = value;
            }
        }

        /// <summary>
        /// Null when nothing is selected. The setter can only pick an entry from the list bound by
        /// InitializeRemoteServers.
        /// </summary>
        public serverStageDefaults RemoteServer
        {
            get
            {
                return this.remoteComboBox.SelectedItem as serverStageDefaults;
            }

            set
            {
                this.remoteComboBox.SelectedItem = value;
            }                        
        }

        #endregion

        #region Constructors
        public RuntimeOptionsControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The help page name returned through IHelpTopic for this dialog.
        /// </summary>
        public string Topic
        {
            get
            {
                return "Runtime_Button.html";
            }
        }

        /// <summary>
        /// Binds the field names as the combo's data source. A null or empty list leaves any
        /// earlier binding in place, and Begin/EndUpdate hold off redrawing while the source
        /// changes.
        /// </summary>
        public void Initialize(List<string> inputFields)
        {
            if (inputFields != null && inputFields.Count > 0)
            {
                groupFieldCombo.BeginUpdate();
                groupFieldCombo.DataSource = inputFields;
                groupFieldCombo.EndUpdate();
            }
        }

        /// <summary>
        /// Shows each server by its serverName and selects the first, so RemoteServer returns a
        /// server right after binding. The non-empty guard also keeps SelectedIndex = 0 from
        /// throwing on an empty list.
        /// </summary>
        public void InitializeRemoteServers(ServerStageDefaultsCollection serverStageDefaultsCollection)
        {
            if( serverStageDefaultsCollection != null && serverStageDefaultsCollection.Count > 0)
            {
                this.remoteComboBox.BeginUpdate();
                this.remoteComboBox.DataSource = serverStageDefaultsCollection;
                this.remoteComboBox.DisplayMember = "serverName";
                this.remoteComboBox.SelectedIndex = 0;
                this.remoteComboBox.EndUpdate();
            }
        }

        /// <summary>
        /// Has the same effect as setting IsDistributable.
        /// </summary>
        public void EnableDistributable(bool isDistributable)
        {
            this.radioButtonDistributed.Enabled = isDistributable;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The group combo needs both the distributed flag and a ticked checkbox.
        /// </summary>
        private void EnableDistributedOptions(bool distributed)
        {
            this.labelNumMicroflow.Enabled = distributed;
            this.NumMicroflowEditor.Enabled = distributed;
            this.labelBatchSize.Enabled = distributed;
            this.batchSizeEditor.Enabled = distributed;
            this.groupFieldNameCheckBox.Enabled = distributed;
            this.groupFieldCombo.Enabled = distributed && groupFieldNameCheckBox.Checked;
        }

        /// <summary>
        /// The label follows the local flag alone; the editor also needs HasRuntimeInstances.
        /// </summary>
        private void EnableLocalOptions(bool isLocal)
        {
            this.runtimeInstancesLabel.Enabled = isLocal;
            this.runtimeInstancesNumericEditor.Enabled = isLocal && HasRuntimeInstances;
        }

        private void EnableRemoteOptions(bool isRemote)
        {
            this.labelRemoteServer.Enabled = isRemote;
            this.remoteComboBox.Enabled = isRemote;
        }

        #endregion

        #region Control Event Handlers
        /// <summary>
        /// CheckedChanged fires on both checking and unchecking, so each mode handler acts only
        /// when its own radio has just become checked. The radio being unchecked does nothing.
        /// </summary>
        private void OnRadioButtonDistributedCheckedChanged(object sender, EventArgs e)
        {
            if (this.Distributed)
            {
                EnableLocalOptions(false);
                EnableDistributedOptions(true);
                EnableRemoteOptions(false);
            }
        }

        private void OnRadioButtonLocalCheckedChanged(object sender, EventArgs e)
        {
            if (this.Local)
            {
                EnableLocalOptions(true);
                EnableDistributedOptions(false);
                EnableRemoteOptions(false);
            }
        }

        private void OnGroupFieldNameCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            this.groupFieldCombo.Enabled = groupFieldNameCheckBox.Checked;
        }

        /// <summary>
        /// Besides switching the groups, this resets the local instance count to 1, the editor's
        /// minimum. The view's OnStoreToModel then stores 1 runtime instance for a remote
        /// selection.
        /// </summary>
        private void OnRadioButtonRemoteCheckedChanged(object sender, EventArgs e)
        {
            if(this.Remote)
            {
                EnableLocalOptions(false);
                EnableDistributedOptions(false);
                EnableRemoteOptions(true);
                RuntimeInstances = 1;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the designer container if there is one, then lets the base class dispose the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing)
            {
                if( components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the controls, places them in table rows 0 to 7 (local, instances, distributed,
        /// microflows, batch size, group field, remote, server), sets the numeric ranges and wires
        /// the CheckedChanged handlers. Local starts checked.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RuntimeOptionsControl));
            this.runtimeInstancesNumericEditor = new NumericUpDown();
            this.runtimeInstancesLabel = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.labelRemoteServer = new Label();
            this.labelBatchSize = new Label();
            this.radioButtonLocal = new RadioButton();
            this.labelNumMicroflow = new Label();
            this.NumMicroflowEditor = new NumericUpDown();
            this.radioButtonDistributed = new RadioButton();
            this.batchSizeEditor = new NumericUpDown();
            this.groupFieldCombo = new ComboBox();            
            this.groupFieldNameCheckBox = new CheckBox();
            this.radioButtonRemote = new System.Windows.Forms.RadioButton();
            this.remoteComboBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.runtimeInstancesNumericEditor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumMicroflowEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.batchSizeEditor)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.runtimeInstancesNumericEditor, "runtimeInstancesNumericEditor");
            this.runtimeInstancesNumericEditor.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.runtimeInstancesNumericEditor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.runtimeInstancesNumericEditor.Name = "runtimeInstancesNumericEditor";
            this.runtimeInstancesNumericEditor.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            //
            // runtimeInstancesLabel
            //
            resources.ApplyResources(this.runtimeInstancesLabel, "runtimeInstancesLabel");
            this.runtimeInstancesLabel.AutoEllipsis = true;
            this.runtimeInstancesLabel.Name = "runtimeInstancesLabel";
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelRemoteServer, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.labelBatchSize, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.radioButtonLocal, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelNumMicroflow, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.runtimeInstancesLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.NumMicroflowEditor, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.runtimeInstancesNumericEditor, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.radioButtonDistributed, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.batchSizeEditor, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.groupFieldCombo, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.groupFieldNameCheckBox, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.radioButtonRemote, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.remoteComboBox, 1, 7);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // labelRemoteServer
            //
            this.labelRemoteServer.AutoEllipsis = true;
            resources.ApplyResources(this.labelRemoteServer, "labelRemoteServer");
            this.labelRemoteServer.MinimumSize = new System.Drawing.Size(0, 20);
            this.labelRemoteServer.Name = "labelRemoteServer";
            //
            // labelBatchSize
            //
            resources.ApplyResources(this.labelBatchSize, "labelBatchSize");
            this.labelBatchSize.AutoEllipsis = true;
            this.labelBatchSize.Name = "labelBatchSize";
            //
            // radioButtonLocal
            //
            resources.ApplyResources(this.radioButtonLocal, "radioButtonLocal");
            this.radioButtonLocal.Checked = true;            
            this.radioButtonLocal.Name = "radioButtonLocal";
            this.radioButtonLocal.TabStop = true;
            this.radioButtonLocal.UseVisualStyleBackColor = true;
            this.radioButtonLocal.CheckedChanged += new System.EventHandler(this.OnRadioButtonLocalCheckedChanged);
            //
            // labelNumMicroflow
            //
            resources.ApplyResources(this.labelNumMicroflow, "labelNumMicroflow");
            this.labelNumMicroflow.AutoEllipsis = true;
            this.labelNumMicroflow.Name = "labelNumMicroflow";
            //
            // NumMicroflowEditor
            //
            resources.ApplyResources(this.NumMicroflowEditor, "NumMicroflowEditor");
            this.NumMicroflowEditor.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.NumMicroflowEditor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NumMicroflowEditor.Name = "NumMicroflowEditor";
            this.NumMicroflowEditor.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            //
            // radioButtonDistributed
            //
            resources.ApplyResources(this.radioButtonDistributed, "radioButtonDistributed");            
            this.radioButtonDistributed.Name = "radioButtonDistributed";
            this.radioButtonDistributed.UseVisualStyleBackColor = true;
            this.radioButtonDistributed.CheckedChanged += new System.EventHandler(this.OnRadioButtonDistributedCheckedChanged);
            //
            // batchSizeEditor
            //
            resources.ApplyResources(this.batchSizeEditor, "batchSizeEditor");
            this.batchSizeEditor.Maximum = new decimal(new int[] {
            int.MinValue,
            0,
            0,
            0});
            this.batchSizeEditor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.batchSizeEditor.Name = "batchSizeEditor";
            this.batchSizeEditor.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            //
            // groupFieldCombo
            //
            this.groupFieldCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.groupFieldCombo, "groupFieldCombo");
            this.groupFieldCombo.FormattingEnabled = true;
            this.groupFieldCombo.Name = "groupFieldCombo";
            //
            // groupFieldNameCheckBox
            //
            resources.ApplyResources(this.groupFieldNameCheckBox, "groupFieldNameCheckBox");
            this.groupFieldNameCheckBox.Name = "groupFieldNameCheckBox";
            this.groupFieldNameCheckBox.UseVisualStyleBackColor = true;
            this.groupFieldNameCheckBox.CheckedChanged += new System.EventHandler(this.OnGroupFieldNameCheckBoxCheckedChanged);
            //
            // radioButtonRemote
            //
            resources.ApplyResources(this.radioButtonRemote, "radioButtonRemote");
            this.radioButtonRemote.Name = "radioButtonRemote";
            this.radioButtonRemote.UseVisualStyleBackColor = true;
            this.radioButtonRemote.CheckedChanged += new System.EventHandler(this.OnRadioButtonRemoteCheckedChanged);
            //
            // remoteComboBox
            //
            this.remoteComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.remoteComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.remoteComboBox, "remoteComboBox");
            this.remoteComboBox.Name = "remoteComboBox";
            //
            // RuntimeOptionsControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(406, 231);
            this.Name = "RuntimeOptionsControl";
            ((System.ComponentModel.ISupportInitialize)(this.runtimeInstancesNumericEditor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumMicroflowEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.batchSizeEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private NumericUpDown runtimeInstancesNumericEditor;
        private Label runtimeInstancesLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private Label labelBatchSize;
        private RadioButton radioButtonLocal;
        private NumericUpDown NumMicroflowEditor;
        private Label labelNumMicroflow;
        private RadioButton radioButtonDistributed;
        private NumericUpDown batchSizeEditor;
        private ComboBox groupFieldCombo;
        private CheckBox groupFieldNameCheckBox;
        private RadioButton radioButtonRemote;
        private Label labelRemoteServer;
        private ComboBox remoteComboBox;

        #endregion
    }
}
