/*
 * Frames an inner options control below an override checkbox and makes the user confirm before
 * that checkbox is checked. Setting InnerControl replaces any earlier inner control, sizes this
 * control around it with a 10-pixel left margin and a 40-pixel top band, and anchors it to all
 * four sides. Code that sets IsOverrideDefaultCheck goes through SetOverrideDefaultCheckBox, which
 * detaches the BeforeCheckStateChanged handler so no prompt appears. A mouse-up on this control's
 * own surface also runs the prompt while the box is unchecked and enabled.
 */
namespace Elvizo.ESD.Dataflows.Stages.Views.Options
{
    using Elvizo.ESD.Controls;
    using Elvizo.ESD.CM;
    using Elvizo.ESD.Dataflows;
    using Elvizo.ESD.Dataflows.Properties;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    public class DataflowNodeOptionsControl : Elvizo.ESD.Controls.UserControl
    {
        /// <summary>
        /// Lower bound on width: an inner control 300 wide gives 420, while one 500 wide gives 510.
        /// </summary>
        private const int MINIMUM_CONTROL_WIDTH = 420;
        
        private Elvizo.ESD.Controls.CheckBox overrideCheckBox;
        
        private System.Windows.Forms.Control innerControl;
        
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// The setter does not show the confirmation prompt, because it detaches the handler before
        /// changing the box.
        /// </summary>
        public bool IsOverrideDefaultCheck
        {
            get
            {
                return overrideCheckBox.Checked;
            }
            set
            {
                SetOverrideDefaultCheckBox(value);
            }
        }
        
        public Elvizo.ESD.Controls.CheckBox OverrideCheckBox
        {
            get
            {
                return this.overrideCheckBox;
            }
        }
        
        public System.Windows.Forms.Control InnerControl
        {
            set
            {
                SetInnerControl(value);
            }
        }
        
        public DataflowNodeOptionsControl()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Only the checkbox is affected, not the inner control; a disabled box also makes
        /// CanModifyCheckBox allow changes without prompting.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            this.overrideCheckBox.Enabled = enabled;
        }
        
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (components != null)))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowNodeOptionsControl));
            this.overrideCheckBox = new Elvizo.ESD.Controls.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.overrideCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // overrideCheckBox
            // 
            resources.ApplyResources(this.overrideCheckBox, "overrideCheckBox");
            this.overrideCheckBox.Name = "overrideCheckBox";
            this.overrideCheckBox.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.overrideCheckBox.UseMnemonics = true;
            this.overrideCheckBox.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.overrideCheckBox.BeforeCheckStateChanged += new Infragistics.Win.CheckEditor.BeforeCheckStateChangedHandler(this.DataflowNodeOptionsControl_CheckChanged);
            // 
            // DataflowNodeOptionsControl
            //         
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.overrideCheckBox);
            this.Name = "DataflowNodeOptionsControl";
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DataflowNodeOptionsControl_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.overrideCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// Only a No answer cancels the pending change; unchecking a checked box never prompts.
        /// </summary>
        private void DataflowNodeOptionsControl_CheckChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!CanModifyCheckBox())
            {
                e.Cancel = true;
            }
        }
        
        private void DataflowNodeOptionsControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The result is ignored, so a Yes answer here checks the box even though the checkbox
            // itself was not clicked.
            CanModifyCheckBox();
        }
        
        /// <summary>
        /// Prompts only when the box is unchecked and enabled. Yes checks the box without
        /// re-entering this handler and returns true, No returns false, and every other state
        /// returns true without a prompt.
        /// </summary>
        private bool CanModifyCheckBox()
        {
            if ((!overrideCheckBox.Checked && overrideCheckBox.Enabled))
            {
                if ((Elvizo.ESD.CM.MessageBox.Show(Resources.ModifyOptionMessage, Resources.ModifyOptions, MessageButtons.YesNo) == MessageResult.Yes))
                {
                    SetOverrideDefaultCheckBox(true);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        
        private void SetInnerControl(System.Windows.Forms.Control control)
        {
            if ((innerControl != null))
            {
                this.Controls.Remove(innerControl);
            }
            innerControl = control;
            if ((innerControl != null))
            {
                // A zero size means no limit in WinForms, so it stays zero; otherwise the margins
                // are added, e.g. an inner minimum of 200x100 gives 210x140.
                this.MinimumSize = new System.Drawing.Size(((innerControl.MinimumSize.Width == 0) ? 0 : (innerControl.MinimumSize.Width + 10)), ((innerControl.MinimumSize.Height == 0) ? 0 : (innerControl.MinimumSize.Height + 40)));
                this.MaximumSize = new System.Drawing.Size(((innerControl.MaximumSize.Width == 0) ? 0 : (innerControl.MaximumSize.Width + 10)), ((innerControl.MaximumSize.Height == 0) ? 0 : (innerControl.MaximumSize.Height + 40)));
                this.Width = ((innerControl.Width > MINIMUM_CONTROL_WIDTH) ? (innerControl.Width + 10) : MINIMUM_CONTROL_WIDTH);
                // The 40 pixels match the top band that holds the checkbox above the inner
                // control.
                this.Height = (innerControl.Height + 40);
                this.Controls.Add(innerControl);
                innerControl.Location = new System.Drawing.Point(10, 40);
                innerControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right)));
            }
        }
        
        private void SetOverrideDefaultCheckBox(bool value)
        {
            // Detaching stops CanModifyCheckBox from prompting or cancelling this change; removing
            // a new delegate works because it equals the attached one, having the same target and
            // method.
            overrideCheckBox.BeforeCheckStateChanged -= new Infragistics.Win.CheckEditor.BeforeCheckStateChangedHandler(this.DataflowNodeOptionsControl_CheckChanged);
            overrideCheckBox.Checked = value;
            overrideCheckBox.BeforeCheckStateChanged += new Infragistics.Win.CheckEditor.BeforeCheckStateChangedHandler(this.DataflowNodeOptionsControl_CheckChanged);
        }

        /// <summary>
        /// Shows or hides the overrideCheckBox control and resets the layout.
        /// </summary>
        /// <param name="visible">A boolean value indicating whether the checkbox should be visible.</param>
        public void HideOverrideDefaultCheck(bool visible)
        {
            // Despite the name, true shows the checkbox. InnerControl must be set first, and the
            // inner control moves into the checkbox's position when the checkbox is hidden.
            this.overrideCheckBox.Visible = visible;
            this.innerControl.Location = visible ? new System.Drawing.Point(10, 40) : this.overrideCheckBox.Location;
            // The hidden layout reserves only 20 pixels above the inner control instead of 40.
            this.ClientSize = new Size(this.Width, this.innerControl.Height + (visible ? 40 : 20));
            // Unlike SetInnerControl, no 10-pixel margin is added here, so an inner control 500
            // wide gives a width of 500.
            this.Width = (this.innerControl.Width > MINIMUM_CONTROL_WIDTH) ? this.innerControl.Width : MINIMUM_CONTROL_WIDTH;
        }
    }
}
