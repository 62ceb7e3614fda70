using System.ComponentModel;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    partial class FilterDateTimeControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterDateTimeControl));
            this.filterDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // filterDateTimePicker
            // 
            resources.ApplyResources(this.filterDateTimePicker, "filterDateTimePicker");
            this.filterDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.filterDateTimePicker.Name = "filterDateTimePicker";
            this.filterDateTimePicker.ValueChanged += new System.EventHandler(this.FilterDateTimePickerValueChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.filterDateTimePicker);
            this.Name = "FilterDateTimeControl";
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.DateTimePicker filterDateTimePicker;
    }
}
