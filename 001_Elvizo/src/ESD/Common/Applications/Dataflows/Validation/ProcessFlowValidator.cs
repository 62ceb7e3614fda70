/*
 * Validates a process flow through the process flow service only. A ProcessFlow model is converted
 * into a new ProcessFlowDefinition, and the definition overload then sends it to the service.
 * Unlike dataflow validation, no local checks run, so the results hold only what the service
 * returns, added under the flow ID. Results are shown in the base class pane, with the process
 * flow error header passed as the message.
 */
using System;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.CM;

using Elvizo.ESD.Common.Applications.Dataflows.Events;

using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;

using Elvizo.ESD.Controls.Canvas;

using Elvizo.ESD.Common.Applications.Dataflows.Properties;

using Elvizo.ESDCommonUI;

using Elvizo.ESD.Managers;
using Elvizo.ESD.Managers.Help;

using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Conversion;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

using Elvizo.ESD.SAL.Services;

using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Dataflows.Validation
{
    public class ProcessFlowValidator
        : FlowValidator<Elvizo.ESD.ProcessFlows.ProcessFlow, ProcessFlowDefinition>
    {
        #region Constructors

        /// <summary>
        /// The converter is needed only by the model overload of Validate, but it is still required
        /// at construction.
        /// </summary>
        public ProcessFlowValidator(ProcessFlowConverter processflowConverter)
        {
            if (processflowConverter == null)
            {
                throw new ArgumentNullException("processflowConverter");
            }
            converter = processflowConverter;
        }

        #endregion

        #region Attributes

        private readonly ProcessFlowConverter converter;

        /// <summary>
        /// Gets or sets the process flow service.
        /// </summary>
        public IProcessflowService ProcessFlowService { get; set; }

        #endregion

        #region IProcessFlowValidator Members

        public override FlowValidationResults Validate(IEditingContext context, Elvizo.ESD.ProcessFlows.ProcessFlow processFlow)
        {
            // Starts with an empty definition, which the converter fills in place from the model.
            var processFlowDefinition = new ProcessFlowDefinition();

            converter.ConvertToDefinition(processFlow, processFlowDefinition);

            return Validate(context, processFlowDefinition);

        }

        /// <summary>
        /// Validates the specified process flow.
        /// </summary>
        /// <param name="processFlow">process flow to validate.</param>
        /// <returns>validation results</returns>
        public override FlowValidationResults Validate(IEditingContext context, ProcessFlowDefinition processFlow)
        {
            // Starts empty because there are no local checks; if the service returns null, the
            // collection is returned with nothing in it.
            FlowValidationResults flowValidationResults = new FlowValidationResults();

            // Calls the service through the ServiceFacade singleton, not through the
            // ProcessFlowService property.
            ValidationResults processFlowValidationResults = ServiceFacade.Instance.ProcessflowService.ValidateProcessFlowDefinition(processFlow);

            if (processFlowValidationResults != null)
            {
                // The service results are stored under the definition's ID, so the viewer can
                // group them by flow.
                flowValidationResults.Add(processFlow.ID, processFlowValidationResults);
            }

            return flowValidationResults;
        }

        /// <summary>
        /// Shows the results.
        /// </summary>
        public override DialogResult ShowResults(FlowValidationResults results)
        {
            // Passes the process flow error header; the base implementation shows the validation
            // pane and returns DialogResult.OK.
            return ShowResults(results, Resources.ErrorsHeaderForProcessflow, EditorButtons.OkOnly);
        }

        /// <summary>
        /// Text from resources that reports a process flow passing validation with no errors.
        /// </summary>
        public override string SuccessMessage
        {
            get { return Resources.NoErrorHeaderForProcessflow; }
        }
        #endregion
    }
}
