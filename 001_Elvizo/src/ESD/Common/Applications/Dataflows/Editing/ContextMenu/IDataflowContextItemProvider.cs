using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu
{
    /// <summary>
    /// Creates context menu items for an object.
    /// </summary>
    public interface IDataflowContextItemProvider
    {
        /// <summary>
        /// GetActionItems is meant to be called only after CanGet has returned true for the same
        /// object and controller.
        /// </summary>
        bool CanGet( object o, DataflowController controller );
        ActionItem[] GetActionItems( object o, DataflowController controller );
    }
}
