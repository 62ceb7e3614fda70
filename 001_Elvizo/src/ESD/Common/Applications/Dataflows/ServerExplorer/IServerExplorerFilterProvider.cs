/*
 * Per-item yes-or-no test over server explorer items, given as an IExplorerItem.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public interface IServerExplorerFilterProvider
    {
        bool IsFiltered( IExplorerItem item );
    }
}
