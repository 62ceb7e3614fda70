using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    /// <summary>
    /// An item of the server explorer: how it is painted and which actions
    /// it offers when double-clicked or right-clicked in the tree.
    /// </summary>
    public interface IExplorerItem
    {
        /// <summary>
        /// DefaultAction is the action run on double-click, and ActionItems are the entries shown
        /// on right-click.
        /// </summary>
        string ID { get; }
        string Label { get; }
        IPainter Painter { get; }
        /// <summary>
        /// This shows whether the item may be dropped, for example onto the canvas.
        /// </summary>
        bool IsDropable { get;}
        object ServerObject { get; }
        ActionItem[] ActionItems { get; }
        ActionItem DefaultAction { get; }
        string Tooltip { get; }
    }
}
