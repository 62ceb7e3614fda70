/*
 * Adapts ExecutionHistoryViewControl to the plug-in host's view lifecycle. It exposes the control,
 * hands it the model and reinitializes it on load, enables or disables it for read-only state, and
 * starts or stops its work as the view is activated, deactivated or terminated. Nothing is ever
 * written back to the model.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    public class ExecutionHistoryView : BaseView
    {
        private ExecutionHistoryViewControl executionHistoryViewControl;

        public ExecutionHistoryView( ExecutionHistoryViewControl historyControl)
        {
            executionHistoryViewControl = historyControl;
        }

        public override Control Control
        {
            get { return executionHistoryViewControl; }
        }

        public override string HelpTopic
        {
            get
            {
                // Picks the help page by the entry assembly's name, compared case-insensitively. A
                // host named "ManagementConsole" gets Job_Details.html, and any other host gets
                // Use_Job_Manager.html.
                if (String.Compare(Assembly.GetEntryAssembly().GetName().Name, "ManagementConsole", true) == 0)
                {
                    return "Job_Details.html";
                }
                return "Use_Job_Manager.html";
            }
        }

        /// <summary>
        /// Disables the whole control in read-only mode. Senders that are not IViewState are
        /// ignored.
        /// </summary>
        protected override void OnReadOnlyChanged(object sender, EventArgs e)
        {
            var viewState = sender as IViewState;
            if (viewState != null)
            {
                executionHistoryViewControl.Enabled = !viewState.IsReadOnly;
            }
        }

        /// <summary>
        /// Reads the state from Context rather than the sender. Becoming inactive calls ShutDown,
        /// so the control's work stops whenever the view is left.
        /// </summary>
        protected override  void OnActiveChanged(object sender, EventArgs e)
        {
            var viewState = Context.GetInterface<IViewState>();

            if (viewState != null)
            {
                if (viewState.IsActive)
                {
                    executionHistoryViewControl.OnActive();
                }
                else
                {
                    executionHistoryViewControl.ShutDown();
                }
            }
        }

        protected override void OnLoadFromModel()
        {
            // The "as" cast yields null for a model of any other type. Refresh here reinitializes
            // the inner history control rather than only repainting.
            executionHistoryViewControl.Model = Model as ExecutionHistoryModel;
            executionHistoryViewControl.Refresh();
        }

        protected override void OnStoreToModel()
        {
            
        }

        protected override void OnTerminate()
        {
            // Shuts the control down before the base termination runs.
            executionHistoryViewControl.ShutDown();

            base.OnTerminate();
        }
    }
}
