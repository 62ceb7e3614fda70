/*
 * Validates flows of two generic types, T1 and T2, and shows the results in dialogs; the dialog
 * factory and results viewer are settable dependencies.
 */
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.Validation
{
    /// <summary>
    /// No access modifier, so the interface is internal to its assembly.
    /// </summary>
    interface IFlowValidator<T1, T2>
    {
        CommonEditorDialogFactory CommonEditorDialogFactory { get; set; }
        ValidationResultsViewer ValidationResultsViewer { get; set; }
        /// <summary>
        /// The only overload returning bool; it also takes showVerifyOkDialog and path.
        /// </summary>
        bool Validate(IEditingContext context, T1 flow, bool showVerifyOkDialog, string path);
        FlowValidationResults Validate(IEditingContext context, T1 flow);
        FlowValidationResults Validate(IEditingContext context, T2 flow);
        string SuccessMessage { get; }
        DialogResult ShowResults(FlowValidationResults results);
        DialogResult ShowResults(
            FlowValidationResults results,
            string userMessage,
            EditorButtons editorButtons);
    }
}
