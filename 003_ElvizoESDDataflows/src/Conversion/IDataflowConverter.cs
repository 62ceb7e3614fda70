using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Conversion
{
    /// <summary>
    /// Carries one part of a flow (stages, built-ins, channels, reports, nested flows) between the
    /// editor's model and the server's definition, in both directions.
    /// </summary>
    public interface IDataflowConverter
    {
        /// <summary>
        /// Writes this converter's part of the flow into the definition.
        /// </summary>
        void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition);

        /// <summary>
        /// Builds this converter's part of the flow from the definition.
        /// </summary>
        void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition);
    }
}
