/*
 * Lets a dataflow either follow the system-wide report configuration or carry its own, with a "use
 * global options" check box above a ReportsArchiveControl. The constructor fetches the global
 * configuration and builds the layout. It then loads the flow's own configuration, or switches to
 * global mode when none was given. SaveReportOptions turns the screen back into a configuration,
 * returning null for global mode. Dirty compares the current mode with the mode that was loaded.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Dataflows.Options.Reports
{
	public partial class DataflowReportingOptionsControl : Controls.UserControl
	{
		/// <summary>
		/// In global mode the result depends only on whether the flow started with its own options:
		/// loaded with options and then switched to global gives true, while loaded without options
		/// and left global gives false. In own-options mode a true flag stays set; otherwise the
		/// archive control is asked. The getter also stores its result in the flag.
		/// </summary>
		public bool Dirty
		{
			get
			{
				if (reportingGlobalOptionsCheckBox.Checked)
				{
					if (IsDefaultToGlobalOpions == false)
					{
						dirty = true;
					}
					else
					{
						dirty = false;
					}
				}
				else if (dirty == false)
				{
					if (reportsArchiveControl.IsReportOptionsDirty())
							dirty = true;
				}

				return dirty;
			}
		}

		/// <summary>
		/// True when the flow was loaded without its own configuration; RefreshReportOptions sets
		/// it.
		/// </summary>
		bool IsDefaultToGlobalOpions = true;
		bool dirty;

		Permission Permission = new Permission()
		{
			Group = "Platform",
			DisplayName = "System Report Configuration",
			CanRead = true,
			CanWrite = true,
			CanCreate = false,
			CanDelete = false,
			CanExecute = false,
			Read = true,
			Write = true,
			Create = false,
			Delete = false,
			Execute = false,
		};
    
		#region Constructors

		/// <summary>
		/// The global configuration is fetched before any control exists. The archive control must
		/// be placed before RefreshReportOptions, because that method refreshes it and may tick the
		/// check box.
		/// </summary>
		public DataflowReportingOptionsControl(ReportConfiguration dataflowReportOptions)
		{
			this.dataflowReportOptions = dataflowReportOptions;
			GetGlobalReportOptions();

			InitializeComponent();
			InitReportArchiveControl();
			RefreshReportOptions();
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// A null return means the flow uses the global configuration. Otherwise the archive
		/// control writes into the existing object, or into a new one when the flow had none.
		/// </summary>
		public ReportConfiguration SaveReportOptions()
		{
			if (reportingGlobalOptionsCheckBox.Checked == false)
			{
				if (dataflowReportOptions == null)
				{
					dataflowReportOptions = new ReportConfiguration();
				}
                
				reportsArchiveControl.Save(dataflowReportOptions);
			}
			else
			{
				dataflowReportOptions = null;
			}

			return dataflowReportOptions;
		}

		public StringCollection ValidateUserInput()
		{
			return reportsArchiveControl.ValidateUserInput();
		}

		#endregion

		#region DISPOSE

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		//Required method for Designer support do not modify the contents of this method with the code editor.
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		private void InitializeComponent()
		{
		  System.ComponentModel.ComponentResourceManager resources =
		    new System.ComponentModel.ComponentResourceManager(
		      typeof (DataflowReportingOptionsControl));
		  this.reportingGlobalOptionsCheckBox = new Controls.CheckBox();
		  this.reportOptionsPanel = new System.Windows.Forms.Panel();
		  this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		  ((System.ComponentModel.ISupportInitialize)
		    (this.reportingGlobalOptionsCheckBox)).BeginInit();
		  this.tableLayoutPanel1.SuspendLayout();
		  ((System.ComponentModel.ISupportInitialize) (this)).BeginInit();
		  this.SuspendLayout();
		  //
		  // reportingGlobalOptionsCheckBox
		  //
		  resources.ApplyResources(this.reportingGlobalOptionsCheckBox,
		    "reportingGlobalOptionsCheckBox");
		  this.reportingGlobalOptionsCheckBox.Name = "reportingGlobalOptionsCheckBox";
		  this.reportingGlobalOptionsCheckBox.UseFlatMode =
		    Infragistics.Win.DefaultableBoolean.False;
		  this.reportingGlobalOptionsCheckBox.UseMnemonics = true;
		  this.reportingGlobalOptionsCheckBox.UseOsThemes =
		    Infragistics.Win.DefaultableBoolean.True;
		  this.reportingGlobalOptionsCheckBox.CheckedChanged +=
		    new System.EventHandler(this.reportingGlobalOptionsCheckBox_CheckedChanged);
		  //
		  // reportOptionsPanel
		  //
		  resources.ApplyResources(this.reportOptionsPanel, "reportOptionsPanel");
		  this.reportOptionsPanel.Name = "reportOptionsPanel";
		  //
		  // tableLayoutPanel1
		  //
		  resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
		  this.tableLayoutPanel1.Controls.Add(
		    this.reportingGlobalOptionsCheckBox, 0, 0);
		  this.tableLayoutPanel1.Controls.Add(this.reportOptionsPanel, 0, 1);
		  this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		  //
		  // DataflowReportingOptionsControl
		  //
		  resources.ApplyResources(this, "$this");
		  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		  this.BackColor = System.Drawing.SystemColors.ControlLightLight;
		  this.Controls.Add(this.tableLayoutPanel1);
		  this.Name = "DataflowReportingOptionsControl";
		  ((System.ComponentModel.ISupportInitialize)
		    (this.reportingGlobalOptionsCheckBox)).EndInit();
		  this.tableLayoutPanel1.ResumeLayout(false);
		  ((System.ComponentModel.ISupportInitialize) (this)).EndInit();
		  this.ResumeLayout(false);
		  this.PerformLayout();
		}

		#endregion
		
		#region Private Methods

		private void reportingGlobalOptionsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			reportsArchiveControl.Enabled = !reportingGlobalOptionsCheckBox.Checked;
		    
			// Switching to global shows the global values in the disabled editor. Switching away
			// marks the control dirty even before any edit is made.
			if (reportingGlobalOptionsCheckBox.Checked)
			{
				reportsArchiveControl.Refresh(globalReportOptions);
			}
			else
			{
				dirty = true;
			}
		}

		private void GetGlobalReportOptions()
		{
			var service = new ReportService();
			globalReportOptions = service.getSystemReportConfiguration();
		}

		private bool GetPermission(string id, string type, int permission)
		{
			return ServiceFacade.Instance.AclService.HasPermission(id, type, permission);
		}

		private void InitReportArchiveControl()
		{
			if (reportsArchiveControl == null)
			{
				reportsArchiveControl = new ReportsArchiveControl();
			}

			reportOptionsPanel.Controls.Clear();
			reportOptionsPanel.Controls.Add(reportsArchiveControl);
			reportsArchiveControl.Dock = DockStyle.Fill;
		}

		private void RefreshReportOptions()
		{
			// Permission.Name is passed as both the id and the type, together with the mask from
			// GetPermissionMask.
			bool hasModifyPermission = GetPermission(this.Permission.Name, this.Permission.Name, Permission.GetPermissionMask());
			reportsArchiveControl.HasModifyPermission = hasModifyPermission;

			if (dataflowReportOptions != null)
			{
				reportsArchiveControl.Refresh(dataflowReportOptions);
				IsDefaultToGlobalOpions = false;
			}
			else
			{
				// When this changes the box's state, the CheckedChanged handler runs, which
				// disables the archive control and fills it with the global configuration.
				reportingGlobalOptionsCheckBox.Checked = true;
				IsDefaultToGlobalOpions = true;
			}
		}
		#endregion
		
		#region Private Fields

		Container components = null;
		Panel reportOptionsPanel;
		ReportsArchiveControl reportsArchiveControl;
		ReportConfiguration globalReportOptions;
		Controls.CheckBox reportingGlobalOptionsCheckBox;
		ReportConfiguration dataflowReportOptions;
		TableLayoutPanel tableLayoutPanel1;
		

		#endregion
	}
}
