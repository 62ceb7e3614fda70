using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// Offers making a stage a reusable subflow on an editable canvas, through the stage's own
    /// action (StageContextActions.OnReusableStage), which the parts give no menu item.
    /// </summary>
    public class ReusableStageItem : IDataflowContextItemProvider
    {
        public IEventMediator EventMediator { get; set; }

        public bool CanGet(object o, DataflowController controller)
        {
            return o is Stage && controller.AccessMode.Allows(FlowPermissions.Edit);
        }

        public ActionItem[] GetActionItems(object o, DataflowController controller)
        {
            StageContextActions actions = new StageContextActions((Stage)o) { EventMediator = EventMediator, Controller = controller };
            return new[] { new ActionItem("ReusableStage", "Make Reusable Subflow", new DefaultPainter("subflow.png"), actions.OnReusableStage) };
        }
    }
}
