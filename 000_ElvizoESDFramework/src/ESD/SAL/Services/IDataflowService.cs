using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's dataflow store: add, update, check out, export, import, validate and expose dataflows.
    /// </summary>
    public interface IDataflowService : IFlowManager
    {
        /// <summary>
        /// Stores a new dataflow.
        /// </summary>
        void AddDataflow(DataflowDefinition dataflow);

        /// <summary>
        /// Replaces a stored dataflow.
        /// </summary>
        void Update(DataflowDefinition dataflow);

        /// <summary>
        /// The stored dataflow, or null.
        /// </summary>
        DataflowDefinition GetDataflow(string dataflowId);

        /// <summary>
        /// Checks the dataflow out to the current user and returns it. When another user holds it, throws
        /// <see cref="DataflowServiceException"/> whose message says it is "checked out" and to whom.
        /// </summary>
        DataflowDefinition CheckOut(string dataflowId);

        /// <summary>
        /// Releases the current user's check-out.
        /// </summary>
        void CheckIn(string dataflowId);

        /// <summary>
        /// Whether a dataflow with the ID is stored.
        /// </summary>
        bool DataflowExists(string dataflowId);

        /// <summary>
        /// Deletes the stored dataflow.
        /// </summary>
        void DeleteDataflow(string dataflowId);

        /// <summary>
        /// The summaries of all stored dataflows.
        /// </summary>
        DataflowDescriptorCollection GetDataflowDescriptors();

        /// <summary>
        /// The summary of the stored dataflow, or null.
        /// </summary>
        DataflowDescriptor GetDataflowDescriptor(string dataflowId);

        /// <summary>
        /// Whether the dataflow is exposed (published).
        /// </summary>
        bool IsExposed(string dataflowId);

        /// <summary>
        /// Whether other flows use the dataflow.
        /// </summary>
        bool IsConnectedToFlow(string dataflowId);

        /// <summary>
        /// The flows that use the dataflow.
        /// </summary>
        FlowDescriptor[] ListConnectedFlows(string dataflowId);

        /// <summary>
        /// Unexposes the flows that use the dataflow and returns those it could not unexpose (locked by other users).
        /// </summary>
        FlowDescriptor[] UnpublishConnectedFlows(string dataflowId);

        /// <summary>
        /// The server's validation errors for the dataflow.
        /// </summary>
        ValidationResults ValidateDataflowDefinition(DataflowDefinition dataflow);

        /// <summary>
        /// The XML of the dataflow, as an export file holds it.
        /// </summary>
        string ExportDataflow(DataflowDefinition dataflow);

        /// <summary>
        /// The XML of the stored dataflow, as an export file holds it.
        /// </summary>
        string ExportDataflowByID(string dataflowId);

        /// <summary>
        /// The summary of the dataflow an export file holds.
        /// </summary>
        DataflowDescriptor GetImportDescriptor(string dataflowXml);

        /// <summary>
        /// Stores the dataflow an export file holds; with overwrite false an existing one with the same ID makes it throw <see cref="DataflowServiceException"/>.
        /// </summary>
        DataflowDefinition ImportDataflow(string dataflowXml, bool overwrite);

        /// <summary>
        /// Runs the dataflow on the given test input and returns the records seen on each of the
        /// channels, in the order of channelIds.
        /// </summary>
        Elvizo.ESD.WebServiceProxies.Dataflow.DataMap[][] InspectDataflow(Elvizo.ESD.WebServiceProxies.Dataflow.DataflowDefinition dataflow,
            string[] channelIds, Elvizo.ESD.WebServiceProxies.Dataflow.InspectionInputData[] inputData);
    }
}
