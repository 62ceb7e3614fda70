#region Using Directives

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Elvizo.ESD.Controls;

#endregion

namespace Elvizo.ESD.Dataflows.Stages.Views.Settings
{
	/// <summary>
	/// Hosts the settings control of a dataflow node.
	/// </summary>
	public class DataflowNodeSettingsControl : Elvizo.ESD.Controls.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Control settingsControl;
	private System.Windows.Forms.Panel controlPanel;
	
	public Control SettingsControl { get { return this.settingsControl; } set { SetSettingsControl (value); } }

		public DataflowNodeSettingsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// Only the reference is dropped here. The hosted control, while still a child, is
				// disposed with the other children by the base class.
				settingsControl = null;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowNodeSettingsControl));
			this.controlPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// controlPanel
			// 
			resources.ApplyResources(this.controlPanel, "controlPanel");
			this.controlPanel.Name = "controlPanel";
			// 
			// DataflowNodeSettingsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.controlPanel);
			this.Name = "DataflowNodeSettingsControl";
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Clear removes every child, including controlPanel, so afterwards the settings control
		/// fills the host directly. The removed children are not disposed.
		/// </summary>
		private void SetSettingsControl (Control value)
		{
			// Remove the previous control if there is one
			this.Controls.Clear();
			settingsControl = value;
		
			// The sizes are copied before Dock is set to Fill, so the host takes the child's own
			// size.
			if (settingsControl != null)
			{
				// Set its position to be in the top left of this control
				settingsControl.Location = new Point (0, 0);
			
				// inherit the size of the child control and adjust this one to accomodate.
				InheritSizing ();
			
				// Fill this container with the settings control.
				settingsControl.Dock = DockStyle.Fill;
				this.Controls.Add (settingsControl);
			}
		}

		private void InheritSizing ()
		{
			// The limits are set before Size, so the Size assignment stays within them.
			this.MinimumSize = settingsControl.MinimumSize;
			this.MaximumSize = settingsControl.MaximumSize;
			this.Size = settingsControl.Size;
		}

		/// <summary>
		/// Sets the inner control.
		/// </summary>
		/// <value>The inner control.</value>
		public Control InnerControl
		{
			set { SetInnerControl (value);}
		}
		
		/// <summary>
		/// Sets the inner control.
		/// </summary>
		/// <param name="control">Control.</param>
		private void SetInnerControl (Control control)
		{
			// InnerControl keeps controlPanel and places the control inside it, unlike
			// SettingsControl, which replaces all children.
			if (this.settingsControl != null)
			{
				this.Controls.Remove (this.settingsControl);
				this.controlPanel.Controls.Remove (this.settingsControl);
			}
			
			this.settingsControl = control;
			if (this.settingsControl != null)
			{
				settingsControl.Dock = DockStyle.Fill;
				this.controlPanel.Size = this.settingsControl.Size;
				
				// inherit the size of the child control and adjust this one to accomodate.
				InheritSizing ();
				
				this.controlPanel.Controls.Add (this.settingsControl);
				// Set its position to be in the top left of this control
				settingsControl.Location = new Point (10, 0);
				// The client area is sized to the control, so the host's outer size also covers
				// any border.
				this.ClientSize = new System.Drawing.Size (this.settingsControl.Width, this.settingsControl.Height);
			}
		}
	}
}
