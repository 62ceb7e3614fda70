using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu
{
    /// <summary>
    /// Default action for a dataflow context menu
    /// </summary>
    public class ActionableImpl : Elvizo.ESDCommonUI.IActionable
    {
        private ActionItem[] actionItems;

        /// <summary>
        /// Constructs a default action
        /// </summary>
        /// <param name="items">Collection of action items to be wrapped in an <see cref="ESDCommonUI.IActionable"/></param>
        public ActionableImpl(ActionItem[] items)
        {
            // Null is rejected here, but an empty array is accepted and would make DefaultAction
            // throw IndexOutOfRangeException.
            if (items == null)
            {
                throw new System.ArgumentNullException(Resources.ItemsNullException);
            }

            this.actionItems = items;
        }

        /// <summary>
        /// Gets the default action.
        /// </summary>
        /// <value>
        /// The default action.
        /// </value>
        public ActionItem DefaultAction
        {
            get
            {
                // The first item is always the default action, so the order in which providers add
                // items decides it.
                return actionItems[0];
            }
        }

        /// <summary>
        /// Gets the actions.
        /// </summary>
        /// <value>
        /// The actions.
        /// </value>
        public ActionItem[] Actions
        {
            get
            {
                return actionItems;
            }
        }
    }
}
