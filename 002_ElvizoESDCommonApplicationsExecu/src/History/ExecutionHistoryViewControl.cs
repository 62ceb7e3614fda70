/*
 * Hosts an injected ExecutionHistoryControl, filling the designer panel with it, and passes Model,
 * Refresh, ShutDown and OnActive straight through to it.
 */
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    [HelpTopic("Use_Job_Manager.html")]
    public partial class ExecutionHistoryViewControl : UserControl
    {
        private readonly ExecutionHistoryControl historyControl;

        public IPlugInModel Model
        {
            get
            {
                return historyControl.Model;
            }
            set
            {
                historyControl.Model = value;
            }
        }

        public ExecutionHistoryViewControl(ExecutionHistoryControl executionHistoryControl)
        {
            InitializeComponent();
     
            historyControl = executionHistoryControl;
            // Clears the panel first so that only the injected control is shown, then docks it to
            // fill.
            this.executionHistoryPanel.Controls.Clear();
            this.executionHistoryPanel.Controls.Add(historyControl);
            executionHistoryControl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Overrides Refresh to reinitialize the history control. Any Refresh call, including ones
        /// the framework makes, therefore triggers Initialize.
        /// </summary>
        public override void Refresh()
        {
            historyControl.Initialize();
        }

        public void ShutDown()
        {
            historyControl.ShutDown();
        }

        public void OnActive()
        {
            historyControl.OnActive();
        }
    }
}
