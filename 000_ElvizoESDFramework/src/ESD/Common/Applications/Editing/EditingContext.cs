using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Runner;
using Elvizo.ESD.Common.Applications.Editing.Flows.Properties;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESDCommonUI;
using Infragistics.Win.UltraWinDock;

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// Base of the editing contexts of dataflows and process flows. It holds what every editor shares
    /// (its container control, the dialog factory, the deleting flag) and leaves the flow-specific work
    /// to the subclass.
    /// </summary>
    public abstract class EditingContext : IEditingContext, IDisposable
    {
        /// <summary>
        /// The control the flow is shown in; null when the container builder declined to build one.
        /// </summary>
        public IFlowUIContainer UIContainer { get; set; }

        /// <summary>
        /// Makes the dialogs the editor opens (options, notifications, node settings).
        /// </summary>
        public CommonEditorDialogFactory CommonEditorDialogFactory { get; set; }

        /// <summary>
        /// True while the editor is removing objects, so that the changes this causes are not taken
        /// for the user's edits.
        /// </summary>
        public bool Deleting { get; set; }

        public abstract IEventMediator EventMediator { get; set; }

        public abstract IFlowController FlowController { get; }

        public abstract IFlowManager FlowManager { get; }

        public abstract string FlowID { get; set; }

        public abstract bool NewFlow { get; set; }

        public abstract bool Dirty { get; set; }

        public abstract ChangeTypes DirtyType { get; set; }

        public abstract IFlowEditingContextState ContextState { get; }

        /// <summary>
        /// The main window's analysis pane, handed to the controller that fills it.
        /// </summary>
        public abstract DockablePaneBase AnalysisControlPane { set; }

        /// <summary>
        /// The main window's inspection pane.
        /// </summary>
        public abstract DockablePaneBase InspectControlPane { set; }

        /// <summary>
        /// The main window's validation pane, where the validation results are shown.
        /// </summary>
        public abstract DockablePaneBase ValidateControlPane { set; }

        public abstract bool Validate(bool showVerifyOkDialog);

        /// <summary>
        /// Validates the flow and selects the result at the path (a nested flow) when one is given.
        /// </summary>
        public abstract bool Validate(bool showVerifyOkDialog, string path);

        public abstract RunResults Run();

        public abstract void Export();

        public abstract void EditNotifications();

        public abstract void EditWebServiceOptions();

        public abstract IFlowProperties GetFlowProperties();

        public abstract IFlowDefinition ToFlowDefinition();

        public abstract void OnGainedFocus();

        /// <summary>
        /// Marks the nodes that have errors in the results.
        /// </summary>
        public abstract void UpdateVisualCue(FlowValidationResults validationResults);

        public abstract void SelectNode(string label);

        public abstract void ShowSelectNodeView(string label);

        public abstract void Dispose();
    }
}
