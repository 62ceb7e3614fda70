using System.Windows.Forms;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using DataflowToolboxFilterEvent = Elvizo.ESD.Common.Applications.Dataflows.Events.ToolboxControlFilterEvent;
using ToolboxFilterEvent = Elvizo.ESD.Common.Applications.Dataflows.Events.ToolboxFilterEvent;
using ProcessFlowToolboxFilterEvent = Elvizo.ESD.Common.Applications.ProcessFlows.Events.ToolboxControlFilterEvent;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The toolbox follows the focused editor: a process-flow editor asks for its activities
    /// (ProcessFlows ToolboxControlFilterEvent), a dataflow editor for the stages, interface and
    /// reports (Dataflows ToolboxControlFilterEvent); the groups that fit are opened, the others
    /// folded away. A dataflow editor's ToolboxFilterEvent names the items its flow type leaves out.
    /// </summary>
    public partial class ShellHandlers
    {
        private EventHelper processFlowEventHelper;

        private void SubscribeProcessFlowEditing()
        {
            processFlowEventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(ProcessFlowToolboxFilterEvent), e => ShowToolboxGroups(true)),
                new EventSubscription(typeof(DataflowToolboxFilterEvent), e => ShowToolboxGroups(false)),
                new EventSubscription(typeof(ToolboxFilterEvent), OnToolboxFilter)
            });
            processFlowEventHelper.EventMediator = composition.EventMediator;
        }

        /// <summary>
        /// The toolbox leaves out the items the filter names.
        /// </summary>
        private void OnToolboxFilter(IApplicationEvent applicationEvent)
        {
            if (composition.Toolbox != null)
            {
                composition.Toolbox.Filter(((ToolboxFilterEvent)applicationEvent).FilterNames);
            }
        }

        /// <summary>
        /// Opens the activities for a process flow, or the dataflow groups for a dataflow.
        /// </summary>
        private void ShowToolboxGroups(bool activities)
        {
            ToolboxControl toolbox = composition.Toolbox;
            if (toolbox == null)
            {
                return;
            }
            foreach (TreeNode group in toolbox.Tree.Nodes)
            {
                if ((group.Name == ToolboxControl.ActivitiesGroup) == activities)
                {
                    group.Expand();
                }
                else
                {
                    group.Collapse();
                }
            }
        }
    }
}
