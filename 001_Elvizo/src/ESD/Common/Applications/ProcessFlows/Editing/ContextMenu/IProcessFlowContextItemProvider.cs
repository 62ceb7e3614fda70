/*
 * Context menu source for process flows: CanGet checks an object with the controller, and
 * GetActionItems returns its menu entries as ActionItem instances.
 */
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu
{
    /// <summary>
    /// Creates context menu items for an object.
    /// </summary>
    public interface IProcessFlowContextItemProvider
    {
        bool CanGet( object o, ProcessFlowController controller );
        ActionItem[] GetActionItems( object o, ProcessFlowController controller );
    }
}
