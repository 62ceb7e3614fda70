/*
 * Fetches a dataflow definition by its ID string, with a checkOut flag passed along.
 */
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Opening
{
    public interface IDataflowDefinitionRetriever
    {
        DataflowDefinition Get(
            string dataflowID,
            bool checkOut);
    }
}
