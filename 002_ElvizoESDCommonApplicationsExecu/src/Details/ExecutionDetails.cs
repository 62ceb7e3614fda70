/*
 * Shows a modal dialog with the details of one execution, built around a supplied
 * ExecutionDetailsControl. Show first points the control at the current Model and the detail ID,
 * then loads the details; a load failure is logged and reported, but the dialog still opens. The
 * dialog and its Refresh button are created on the first Show and reused afterwards. Refresh
 * reloads the details in place while the dialog is open.
 */
using System;
using System.Windows.Forms;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Common.Applications.Execution.Properties;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Execution.History;
using log4net;

namespace Elvizo.ESD.Common.Applications.Execution.Details
{
    public class ExecutionDetails
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (ExecutionDetails));

        private EnterpriseServer.PlugInSDK.Interfaces.IPlugInModel model;
        private readonly CommonEditorDialogFactory commonEditorDialogFactory;
        private ExecutionDetailsControl detailsControl;
        private CommonEditorDialog executionDetailsDialog;
        private Button refreshButton;

        public EnterpriseServer.PlugInSDK.Interfaces.IPlugInModel Model
        {
            get { return model; }
            set { model = value; }
        }

        public ExecutionDetails(CommonEditorDialogFactory dialogFactory, ExecutionDetailsControl executionDetailsControl)
        {
            commonEditorDialogFactory = dialogFactory;
            detailsControl = executionDetailsControl;
        }

        public void Show(bool isProcessFlowType, string detailID)
        {
            // If Model is not an ExecutionHistoryModel, the as cast passes null to the control.
            detailsControl.Initialize(Model as ExecutionHistoryModel, detailID, isProcessFlowType);

            try
            {
                detailsControl.InitializeDetails();
            }
            catch (Exception e)
            {
                log.Error("Get PF results error", e);
                CM.MessageBox.ShowError(Resources.GetPFResultsError, e);
            }

            // Created lazily, so later calls reuse the same dialog and do not add a second Refresh
            // button.
            if (executionDetailsDialog == null)
            {
                executionDetailsDialog = commonEditorDialogFactory.CreateCommonEditorDialog(
                   detailsControl, Resources.ExecutionDetailsString, EditorButtons.OKButton | EditorButtons.CancelButton | EditorButtons.HelpButton);
                executionDetailsDialog.MaximizeBox = true;
                executionDetailsDialog.MinimizeBox = true;
                AddRefreshButton();
            }
            // Only Cancel shuts the control down; an OK result leaves it running.
            if (executionDetailsDialog.ShowDialog() == DialogResult.Cancel)
            {
                detailsControl.ShutDown();
            }
        }

        private void AddRefreshButton()
        {
            if (refreshButton == null)
            {
                // Guarded by the null check so the Click handler is attached only once.
                refreshButton = new Button();
                refreshButton.Click += refreshButton_Click;
                refreshButton.Text = Resources.RefreshString;
            }

            executionDetailsDialog.AddUserButton(refreshButton, 0);
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            detailsControl.RefreshDetails();
        }
    }
}
