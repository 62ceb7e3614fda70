using System;

using Elvizo.ESD.CM;

using Infragistics.Win.UltraWinDock;

using log4net;

using System.Windows.Forms;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;

using Elvizo.ESD.Common.Applications.Editing;

using Elvizo.ESD.Common.Applications.Editing.Flows;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;

using Elvizo.ESD.Controls.Canvas;

using Elvizo.ESDCommonUI;

using Elvizo.ESD.Managers;
using Elvizo.ESD.Managers.Help;

using Elvizo.ESD.ProcessFlows;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

using Elvizo.ESD.SAL.Services;


namespace Elvizo.ESD.Common.Applications.Dataflows.Validation
{
    /// <summary>
    /// Validates a dataflow by calling the service.
    /// </summary>
    public abstract class FlowValidator<T1, T2>
        : IFlowValidator<T1, T2>
    {

        #region Attributes

        /// <summary>
        /// Handle to the CommonEditorDialogFactory
        /// </summary>
        public CommonEditorDialogFactory CommonEditorDialogFactory { get; set; }

        /// <summary>
        /// Validation message pane
        /// </summary>
        public ValidationResultsViewer ValidationResultsViewer { get; set; }
        /// <summary>
        /// Optional: when null, showing results does nothing visible.
        /// </summary>
        public DockablePaneBase ValidateControlPane { get; set; }

        public HelpManager HelpManager { get; set; }

        #endregion

        #region IFlowValidator Members

        public abstract FlowValidationResults Validate(IEditingContext context, T1 flow);

        public abstract FlowValidationResults Validate(IEditingContext context, T2 flow);

        /// <summary>
        /// Validates a dataflow based on the specified dataflow editing context.
        /// </summary>
        /// <param name="context">dataflow edting context</param>
        /// <param name="flow">dataflow to validate</param>
        /// <returns><c>true</c> if the dataflow is validated; otherwise, <c>false</c>
        /// </returns>
        public virtual bool Validate(IEditingContext context, T1 flow, bool showVerifyOkDialog, String path)
        {
            // Validates the flow, fills the results viewer, opens the pane on failure or when
            // asked to, and then selects the row at path if one is given. Returns true only when
            // the results report success.
            bool validated = false;

            // validate the dataflow
            FlowValidationResults validatationResults = Validate(context, flow);
            // Subclasses must never return null from Validate; a null result is turned into an
            // exception here.
            if (validatationResults == null)
            {
                throw new ArgumentNullException("validationResults");
            }

            // populate the ValidationResultsViewer
            ValidationResultsViewer.Results = validatationResults;

            if (validatationResults.Success)
            {
                validated = true;
            }

            // A successful run stays quiet unless showVerifyOkDialog is true.
            if ((! validatationResults.Success)|| showVerifyOkDialog)
            {
                ShowResults(validatationResults);
            }

            // The row is selected after the pane is shown, so the selection is made in the visible
            // view.
            if (!String.IsNullOrEmpty(path))
            {
                ValidationResultsViewer.SetActiveRow(path);
            }


            return validated;
        }

        /// <summary>
        /// Shows the results in a view.
        /// </summary>
        public abstract DialogResult ShowResults(FlowValidationResults results);

        /// <summary>
        /// Shows a view based on the specified validation results.
        /// </summary>
        /// <param name="results">validation results.</param>
        /// <param name="userMessage">message to be displayed in the message box.
        /// </param>
        /// <param name="editorButtons">buttons to be displayed in the message 
        /// box.</param>
        /// <returns>dialog result</returns>
        public DialogResult ShowResults(
            FlowValidationResults results, string userMessage, 
            EditorButtons editorButtons)
        {
            // The message and the buttons are ignored. The pane is shown and the result is always
            // the value 1 cast to DialogResult, which is DialogResult.OK.
            int dialogResult = 1;
            ShowValidationErrorsPane();
            return (DialogResult) dialogResult;
        }

        public abstract String SuccessMessage { get; }

        private void ShowValidationErrorsPane()
        {
            if (ValidateControlPane == null)
            {
                return;
            }
            this.ValidateControlPane.Closed = false;
            this.ValidateControlPane.Show();
            this.ValidateControlPane.Activate();
        }
        #endregion

        #region IInitialVew Members
        /// <summary>
        /// Puts the given results back into the shared viewer when this flow's view gains focus.
        /// </summary>
        public void OnGainedFocus(FlowValidationResults validateResults)
        {
            ValidationResultsViewer.Results = validateResults;
        }

        /// <summary>
        /// Clears the shared viewer's messages; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            ValidationResultsViewer.ClearValidationMessage();
        }

        #endregion
    }
}
