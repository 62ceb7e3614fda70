using System.Collections;
using Elvizo.ESD.Common.Applications.Dataflows;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu
{
    /// <summary>
    /// Context menu provider for Dataflows
    /// </summary>
    public class ContextMenuProvider
    {
        /// <summary>
        /// Gets or sets a set of context item providers
        /// </summary>
        public IDataflowContextItemProvider[] ContextItemProviders { get; set; }

        /// <summary>
        /// Gets the actionable.
        /// </summary>
        /// <param name="o">o.</param>
        /// <param name="controller">The controller.</param>
        /// <returns></returns>
        public IActionable GetActionable(object o, DataflowController controller)
        {
            // When no provider contributes an item, null is returned instead of an empty
            // actionable.
            IActionable actionable = null;
            ArrayList actionItems = new ArrayList();

            if (this.ContextItemProviders != null)
            {
                foreach (IDataflowContextItemProvider itemProvider in this.ContextItemProviders)
                {
                    // Every provider whose CanGet is true adds its items, and they appear in the
                    // order the providers are listed.
                    if (itemProvider.CanGet(o, controller))
                    {
                        actionItems.AddRange(itemProvider.GetActionItems(o, controller));
                    }
                }
            }

            if (actionItems.Count > 0)
            {
                // ArrayList.ToArray with a type throws InvalidCastException if any provider
                // returned something other than an ActionItem.
                actionable = new ActionableImpl((ActionItem[])actionItems.ToArray(typeof(ActionItem)));
            }

            return actionable;
        }
    }
}
