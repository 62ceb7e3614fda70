/*
 * Checks with CanBuild, then makes an AbstractExplorerItem from an arbitrary object.
 */
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public interface IServerExplorerNodeFactory
    {
        bool CanBuild( object item );
        AbstractExplorerItem Build( object item );
    }
}
