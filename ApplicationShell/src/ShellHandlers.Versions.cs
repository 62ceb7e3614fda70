using System;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Saving;
using Elvizo.ESD.Dataflows.Events.Versioning;
using Elvizo.ESD.Flows;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// Versions and exposure, which the parts leave to the shell: AddVersionEvent records the
    /// stored flow as a version with its comment on the server; VersionExposeToggleEvent exposes the
    /// version's flow when the server finds it valid, or takes an exposed one back once its
    /// dependents allow it;
    /// ExposeToggleEvent exposes the active editor's flow by saving
    /// it with Expose, or takes an exposed one back once its dependents allow it.
    /// </summary>
    public partial class ShellHandlers
    {
        private EventHelper versionEventHelper;

        private void SubscribeVersions()
        {
            versionEventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(AddVersionEvent), OnAddVersion),
                new EventSubscription(typeof(VersionExposeToggleEvent), OnVersionExposeToggle),
                new EventSubscription(typeof(ExposeToggleEvent), OnExposeToggle)
            });
            versionEventHelper.EventMediator = composition.EventMediator;
        }

        private void OnAddVersion(IApplicationEvent applicationEvent)
        {
            AddVersionEvent addVersion = (AddVersionEvent)applicationEvent;
            string flowId = addVersion.FlowDefinition.ID;
            addVersion.Version = FlowManagerOf(flowId).AddVersion(flowId, addVersion.Comment);
        }

        private void OnVersionExposeToggle(IApplicationEvent applicationEvent)
        {
            VersionExposeToggleEvent toggle = (VersionExposeToggleEvent)applicationEvent;
            // A save with Expose names no version: the flow is the active editor's, just saved
            // under the ID its metadata now holds.
            EditingContext context = toggle.Version != null ? FindEditorContext(toggle.Version.FlowId) : ActiveEditingContext;
            IFlowMetadata metadata = OpenFlowMetadata(context);
            string flowId = toggle.Version != null ? toggle.Version.FlowId : metadata?.ID;
            if (flowId == null)
            {
                return;
            }
            IServiceFacade services = ServiceFacade.Instance;
            IFlowManager manager = FlowManagerOf(flowId);
            bool dataflow = manager == services.DataFlowService;
            // A save with Expose asks for exposure; a version's toggle takes an exposed flow back.
            bool expose = toggle.Version == null || !IsExposedOnServer(flowId, dataflow);
            if (!expose && dataflow && !composition.Get<DataflowSaveHelper>("DataflowSaveHelper").CanUnExpose(flowId, ChangeTypes.Exposed))
            {
                toggle.Exposed = true;
                return;
            }
            ValidationResults results = !expose ? new ValidationResults { Success = true }
                : dataflow ? services.DataFlowService.ValidateDataflowDefinition(services.DataFlowService.GetDataflow(flowId))
                : services.ProcessflowService.ValidateProcessFlowDefinition(services.ProcessflowService.GetDefinition(flowId));
            toggle.Exposed = results.Success && expose;
            if (results.Success)
            {
                manager.Expose(flowId, expose);
                if (metadata != null)
                {
                    metadata.Exposed = expose;
                }
            }
            else if (toggle.ShowError)
            {
                MessageBox.ShowError(string.Join(Environment.NewLine, results.Errors));
            }
        }

        private void OnExposeToggle(IApplicationEvent applicationEvent)
        {
            EditingContext context = ActiveEditingContext;
            IFlowMetadata metadata = OpenFlowMetadata(context);
            if (metadata == null)
            {
                return;
            }
            if (!context.NewFlow)
            {
                // The server decides: an open dependent unexposed through the dependents' list
                // still holds Exposed in its editor's metadata.
                metadata.Exposed = IsExposedOnServer(context.FlowID, context is DataflowEditingContext);
            }
            if (context.NewFlow || !metadata.Exposed)
            {
                // The save raises VersionExposeToggleEvent, which exposes the saved flow.
                SaveOptions options = new SaveOptions { Expose = true };
                if (context is DataflowEditingContext)
                {
                    composition.Get<DataflowSaveHelper>("DataflowSaveHelper").SaveAndCheckout((DataflowEditingContext)context, options);
                }
                else
                {
                    composition.Get<ProcessFlowSaveHelper>("ProcessFlowSaveHelper").SaveAndCheckout((ProcessFlowEditingContext)context, options);
                }
                editors.SelectedTab.Text = context.FlowID;
            }
            else if (!(context is DataflowEditingContext)
                     || composition.Get<DataflowSaveHelper>("DataflowSaveHelper").CanUnExpose(context.FlowID, ChangeTypes.Exposed))
            {
                context.FlowManager.Expose(context.FlowID, false);
                metadata.Exposed = false;
            }
        }

        private static bool IsExposedOnServer(string flowId, bool dataflow)
        {
            IServiceFacade services = ServiceFacade.Instance;
            return dataflow ? services.DataFlowService.IsExposed(flowId) : services.ProcessflowService.GetDefinition(flowId).Exposed;
        }

        private static IFlowManager FlowManagerOf(string flowId)
        {
            IServiceFacade services = ServiceFacade.Instance;
            return services.DataFlowService.DataflowExists(flowId) ? (IFlowManager)services.DataFlowService : services.ProcessflowService;
        }

        private EditingContext FindEditorContext(string flowId)
        {
            var page = FindEditor(flowId);
            return page == null ? null : contexts[page];
        }

        private static IFlowMetadata OpenFlowMetadata(EditingContext context)
        {
            if (context is DataflowEditingContext)
            {
                return ((DataflowEditingContext)context).DataflowController.Dataflow.Metadata;
            }
            ProcessFlowEditingContext processFlowContext = context as ProcessFlowEditingContext;
            return processFlowContext == null ? null : ((ProcessFlowController)processFlowContext.FlowController).ProcessFlow.Metadata;
        }
    }
}
