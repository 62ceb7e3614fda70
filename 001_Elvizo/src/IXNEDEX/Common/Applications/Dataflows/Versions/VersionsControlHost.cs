/*
 * Windows Forms user control filled by a docked ElementHost, so a WPF element assigned through
 * Child is shown across the whole control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Dataflows.Versions
{
	/// <summary>Hosts a WPF versions view inside a Windows Forms control.</summary>
	public class VersionsControlHost : UserControl
	{
		IContainer components;
		
		private System.Windows.Forms.Integration.ElementHost elementHost;
		public VersionsControlHost()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Passes straight through to the ElementHost, which exists only once InitializeComponent
		/// has run in the constructor.
		/// </summary>
		public System.Windows.UIElement Child
		{
			set
			{
				elementHost.Child = value;
			}
			get
			{
				return elementHost.Child;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		void InitializeComponent()
		{
			this.elementHost = new System.Windows.Forms.Integration.ElementHost();
			this.SuspendLayout();
			// 
			// elementHost
			// 
			this.elementHost.AutoSize = true;
			this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.elementHost.Location = new System.Drawing.Point(0, 0);
			this.elementHost.Name = "elementHost";
			this.elementHost.Size = new System.Drawing.Size(150, 150);
			this.elementHost.TabIndex = 0;
			this.elementHost.Text = "elementHost1";
			this.elementHost.Child = null;
			// 
			// VersionsControlHost
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.Controls.Add(this.elementHost);
			this.Name = "VersionsControlHost";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
