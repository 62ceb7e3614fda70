/*
 * Hosts two tabbed editors for job options, a malformed-record limit and dataflow reporting
 * settings, and exposes their current values through read-only properties for a caller to read
 * once editing ends. The constructor builds the designer layout first, then creates each child
 * control and places it on its tab. The Topic property maps whichever tab is selected to a help
 * page name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;
namespace Elvizo.ESD.Dataflows.Options
{
	[HelpTopic]
	public class JobOptionsControl : UserControl, IHelpTopic
	{
		private TabControl tabControl;
		private TabPage malformedRecordsTab;
		private TabPage reportingTab;
		private System.ComponentModel.Container components = null;
		private Elvizo.ESD.Dataflows.Options.Reports.DataflowReportingOptionsControl reportingOptionsControl;
		private MalformedRecordsControl malformedRecordsControl;

		#region Properties

		#region Malformed Records Properties
		
		/// <summary>
		/// Gets the maximum number of malformed records from the MalformedRecordsControl.
		/// </summary>
		public long MaximumMalformedRecords
		{	get { return malformedRecordsControl.MaximumMalformedRecords; }
		}

		/// <summary>
		/// Gets the terminate on maximum flag from the MalformedRecordsControl.
		/// </summary>
		public bool TerminateOnMaximum
		{	get { return malformedRecordsControl.TerminateOnMaximum; }
		}
		#endregion

		#region Report Options Properties

		/// <summary>
		/// Gets the Reporting Options Control.
		/// </summary>
		public Elvizo.ESD.Dataflows.Options.Reports.DataflowReportingOptionsControl ReportingOptionsControl
		{	get { return reportingOptionsControl; }
		}
		#endregion

		#endregion

		#region Help Topic Provider
		public string Topic
		{
			get
			{
				// Any tab other than the two known ones, or no selection at all, yields an empty
				// topic.
				string currentTopic = String.Empty;

				if (this.tabControl.SelectedTab == this.malformedRecordsTab)
				{
					currentTopic = @"Manage_Malformed_Input_Records.html";
				}
				else if (this.tabControl.SelectedTab == this.reportingTab)
				{
					currentTopic = @"Set_Reporting_Options.html";
				}

				return currentTopic;
			}
		}
		#endregion

		#region Constructor(s)

		/// <summary>
		/// Constructs the options control.
		/// </summary>
		/// <param name="jobMaximumMalformedRecords"></param>
		/// <param name="dataflowReportOptions"></param>
		public JobOptionsControl(long jobMaximumMalformedRecords, ReportConfiguration dataflowReportOptions)
		{
			// This must run before the Init calls, because they add controls to
			// malformedRecordsTab and reportingTab, which stay null until InitializeComponent
			// creates them.
			InitializeComponent();

			// Initialize the Reporting Options tab.
			InitReportingOptionsControl(dataflowReportOptions);

			// Initialize the Malfomed Options tab.
			InitMalformedRecordsControl(jobMaximumMalformedRecords);
		}
		#endregion


		#region Control Initializers
		private void InitMalformedRecordsControl(long jobMaximumMalformedRecords)
		{
			// The child control is created only on the first call, so the
			// jobMaximumMalformedRecords argument takes effect only then; later calls reuse the
			// existing control.
			if (malformedRecordsControl == null)
			{	malformedRecordsControl = new MalformedRecordsControl(jobMaximumMalformedRecords);
			}

			// Add to the tab.
			malformedRecordsTab.Controls.Clear();
			// Controls.Clear above empties the tab first, so calling this again leaves exactly one
			// child control on the tab.
			malformedRecordsTab.Controls.Add(malformedRecordsControl);
		}

		/// <summary>
		/// Initializes the reporting options control.
		/// </summary>
		/// <param name="dataflowReportOptions"></param>
		private void InitReportingOptionsControl(ReportConfiguration dataflowReportOptions)
		{
			if (reportingOptionsControl == null)
			{	reportingOptionsControl = new Elvizo.ESD.Dataflows.Options.Reports.DataflowReportingOptionsControl(dataflowReportOptions);
			}

			// Add to the tab control.
			reportingTab.Controls.Clear();
			reportingTab.Controls.Add(reportingOptionsControl);
			// Only the reporting control is docked to fill its tab; the malformed-records control
			// keeps its own size and position.
			reportingOptionsControl.Dock = DockStyle.Fill;
		}
		#endregion

		#region Control Attributes

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit dispose, while base.Dispose
			// runs on every path.
			if( disposing )
			{
				if (components != null) 
				{	components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobOptionsControl));
            this.malformedRecordsTab = new System.Windows.Forms.TabPage();
            this.reportingTab = new System.Windows.Forms.TabPage();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // malformedRecordsTab
            // 
            this.malformedRecordsTab.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.malformedRecordsTab, "malformedRecordsTab");
            this.malformedRecordsTab.Name = "malformedRecordsTab";
            // 
            // reportingTab
            // 
            this.reportingTab.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.reportingTab, "reportingTab");
            this.reportingTab.Name = "reportingTab";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.malformedRecordsTab);
            this.tabControl.Controls.Add(this.reportingTab);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // JobOptionsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl);
            this.MinimumSize = new System.Drawing.Size(561, 391);
            this.Name = "JobOptionsControl";
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
