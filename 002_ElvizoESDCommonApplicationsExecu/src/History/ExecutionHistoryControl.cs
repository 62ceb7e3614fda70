/*
 * Hosts a job history control and a process flow history control on two tabs and keeps them
 * sharing one plug-in model. The model is pushed into both controls' detail panes, and
 * `Initialize` loads both. `Refresh` reloads only the tab the model marks as selected. The
 * selected tab is restored from settings on `Load` and saved whenever the user switches. Each
 * change is mirrored into `ExecutionHistoryModel.IsJobTabSelected` when the model is of that type.
 */
using System;
using System.Windows.Forms;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    [HelpTopic("Use_Job_Manager.html")]
    public partial class ExecutionHistoryControl : UserControl
    {
        private const string selectedTabString = "ExecutionHistory.JobTabSelected";

        /// <summary>
        /// Never null after construction, since `AddJobHistoryControl` creates one when the
        /// constructor receives null.
        /// </summary>
        private JobHistoryControl jobHistoryControl;
        private ProcessFlowHistoryControl processFlowHistoryControl;
        private IPlugInModel model;

        public IPlugInModel Model
        {
            get { return model; }

            // Relies on both child controls existing, which the constructor guarantees.
            set
            {
                this.model = value;
                this.jobHistoryControl.ExecutionDetails.Model = value;
                this.processFlowHistoryControl.ExecutionDetails.Model = value;
            }
        }

        public ExecutionHistoryControl(JobHistoryControl jobControl, ProcessFlowHistoryControl processFlowControl)
        {
            InitializeComponent();

            this.jobHistoryControl = jobControl;
            this.processFlowHistoryControl = processFlowControl;

            this.AddJobHistoryControl();
            this.AddProcessFlowHistoryControl();
        }

        public override void Refresh()
        {
            // When the model is not an `ExecutionHistoryModel`, nothing is reloaded.
            ExecutionHistoryModel execHistoryModel = Model as ExecutionHistoryModel;

            if (execHistoryModel != null)
            {
                if (execHistoryModel.IsJobTabSelected)
                {
                    jobHistoryControl.LoadData(execHistoryModel);
                }
                else
                {
                    processFlowHistoryControl.LoadData(execHistoryModel);
                }
            }
        }

        public void Initialize()
        {
            // When the model is not an `ExecutionHistoryModel`, `as` yields null and null is
            // handed to both `LoadData` calls.
            ExecutionHistoryModel execHistoryModel = Model as ExecutionHistoryModel;

            jobHistoryControl.LoadData(execHistoryModel);
            processFlowHistoryControl.LoadData(execHistoryModel);
        }

        public void ShutDown()
        {
            this.jobHistoryControl.ShutDown();
            this.processFlowHistoryControl.ShutDown();
            // Detached so that tab switches after shutdown no longer update the model or settings.
            this.ultraTabControl1.SelectedTabChanged -= new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(ultraTabControl1_SelectedTabChanged);
        }

        public void OnActive()
        {
            this.jobHistoryControl.OnActive();
            this.processFlowHistoryControl.OnActive();
        }

        private void AddJobHistoryControl()
        {
            if (jobHistoryControl == null)
            {
                jobHistoryControl = new JobHistoryControl();
            }

            // Cleared first so the tab page holds only this control, even when called again.
            this.jobTabPageControl.Controls.Clear();
            this.jobTabPageControl.Controls.Add(jobHistoryControl);
            jobHistoryControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        private void AddProcessFlowHistoryControl()
        {
            if (processFlowHistoryControl == null)
            {
                processFlowHistoryControl = new ProcessFlowHistoryControl();
            }

            this.processFlowTabPageControl.Controls.Clear();
            this.processFlowTabPageControl.Controls.Add(processFlowHistoryControl);
            this.processFlowHistoryControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        private void ExecutionHistoryControl_Load(object sender, EventArgs e)
        {
            // Defaults to true, so the job tab is shown first when no choice has been saved.
            bool selectJobTab = Settings.LoadBoolSetting(selectedTabString, true);
            this.SetIsJobTabSelected(selectJobTab);

            if (selectJobTab)
            {
                this.ultraTabControl1.SelectedTab = this.jobTabPageControl.Tab;
            }
            else
            {
                this.ultraTabControl1.SelectedTab = this.processFlowTabPageControl.Tab;
            }

            // Subscribed after the saved tab is selected, so that programmatic selection does not
            // trigger a save.
            this.ultraTabControl1.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.ultraTabControl1_SelectedTabChanged);
        }

        private void ultraTabControl1_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {
            // Any tab other than the job tab counts as the process flow tab.
            bool selectedJobTab = e.Tab == this.jobTabPageControl.Tab;
            this.SetIsJobTabSelected(selectedJobTab);
            Settings.SaveSetting(selectedTabString, selectedJobTab);
        }

        private void SetIsJobTabSelected(bool selectedJobTab)
        {
            ExecutionHistoryModel execHistoryModel = Model as ExecutionHistoryModel;

            if (execHistoryModel != null)
            {
                execHistoryModel.IsJobTabSelected = selectedJobTab;
            }
        }
    }
}
