/*
 * Validates a dataflow by joining two sources of results. It starts from the type-match results of
 * the editing context's DataflowController, then adds the dataflow service's own results under the
 * dataflow ID. A Dataflow model is first converted to a DataflowDefinition, so both Validate
 * overloads end in the same checks. Results are shown through the base class pane with no user
 * message.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Infragistics.Win.UltraWinDock;

using log4net;

using Elvizo.ESD.CM;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Controls.Canvas;

using Elvizo.ESD.Managers.Help;

using Elvizo.ESD.SAL;

using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.DataTypes.Versioning;

using Elvizo.ESD.SAL.Services;

using Elvizo.ESDCommonUI;

using Elvizo.ESD.Common.Applications.Editing;

using Elvizo.ESD.Common.Applications.Editing.Flows;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

using Elvizo.ESD.Dataflows.Conversion;

namespace Elvizo.ESD.Common.Applications.Dataflows.Validation
{
    public class DataflowValidator
        : FlowValidator<Elvizo.ESD.Dataflows.Dataflow, DataflowDefinition>
    {

        #region Constructors

        /// <summary>
        /// The converter is required because the model overload of Validate cannot work without it.
        /// </summary>
        public DataflowValidator(DataflowConverter dataflowConverter) 
        {
            if (dataflowConverter == null)
            {
                throw new ArgumentNullException("dataflowConverter");
            }
            converter = dataflowConverter;
        }

        #endregion

        #region Attributes

        private readonly DataflowConverter converter;

        /// <summary>
        /// Handle to Dataflow Service
        /// </summary>
        public IDataflowService DataflowService { get; set; }

        #endregion

        #region IFlowValidator Members

        public override FlowValidationResults Validate(IEditingContext context, Elvizo.ESD.Dataflows.Dataflow dataflow)
        {
            // Converts the in-memory dataflow before delegating, so both overloads produce the
            // same kind of results.
            DataflowDefinition definition = converter.Convert(dataflow);
            return Validate(context, definition);

        }

        /// <summary>
        /// Validates the specified dataflow.
        /// </summary>
        public override FlowValidationResults Validate(IEditingContext context, DataflowDefinition dataflow)
        {
            // The context must be a DataflowEditingContext; any other IEditingContext makes this
            // cast throw InvalidCastException.
            DataflowEditingContext dataflowEditingContext = (DataflowEditingContext)context;

            // Local type-match results are the base collection that the server results are added
            // to.
            FlowValidationResults flowValidationResults = dataflowEditingContext.DataflowController.ValidateTypeMatched();

            // Calls the service through the ServiceFacade singleton rather than through the
            // DataflowService property.
            ValidationResults dataflowValidationResults = ServiceFacade.Instance.DataFlowService.ValidateDataflowDefinition(dataflow);

            // A null server response adds nothing, leaving just the local type-match results.
            if (dataflowValidationResults != null)
            {
                flowValidationResults.Add(dataflow.ID, dataflowValidationResults);
            }

            return flowValidationResults;

        }

        /// <summary>
        /// Shows the results.
        /// </summary>
        public override DialogResult ShowResults(FlowValidationResults results)
        {
            // Passes no user message; the base implementation opens the validation pane and
            // returns DialogResult.OK.
            return ShowResults(results, null, EditorButtons.OkOnly);
        }

        public override string SuccessMessage
        {
            get { return Resources.NoErrorHeaderForDataflow; }
        }

        #endregion
    }
}
