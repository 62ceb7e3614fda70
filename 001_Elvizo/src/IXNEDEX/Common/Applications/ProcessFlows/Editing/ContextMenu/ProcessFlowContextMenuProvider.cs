/*
 * Collects a context menu for an object by asking each configured item provider whether it applies
 * and appending its items in provider order. All collected items are wrapped in one
 * ActionableImpl. Null is returned when no providers are set or none of them contribute, so
 * callers get null instead of an empty menu.
 */
using System.Collections.Generic;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu
{
    public class ProcessFlowContextMenuProvider
    {
        /// <summary>
        /// Array order sets menu order. Providers added in sequence, such as a delete provider
        /// after a properties provider, show their items in that sequence.
        /// </summary>
        private IProcessFlowContextItemProvider[] contextItemProviders;

        public IProcessFlowContextItemProvider[] ContextItemProviders
        {
            get { return contextItemProviders; }
            set { contextItemProviders = value; }
        }

        public IActionable GetActionable(object o, ProcessFlowController controller)
        {
            IActionable actionable = null;

            List<ActionItem> actionItems = new List<ActionItem>();
            if (contextItemProviders != null)
            {
                foreach (IProcessFlowContextItemProvider itemProvider in contextItemProviders)
                {
                    if (itemProvider.CanGet(o, controller))
                    {
                        actionItems.AddRange(itemProvider.GetActionItems(o, controller));
                    }
                }
            }

            // An empty result stays null rather than becoming an ActionableImpl with zero items.
            if (actionItems.Count > 0)
            {
                actionable = new ActionableImpl(actionItems.ToArray());
            }

            return actionable;
        }
    }
}
