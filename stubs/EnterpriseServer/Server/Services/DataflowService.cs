// Stands in for the enterprise server's dataflow service client that the program creates with new.
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The dataflow service as the program creates it with new: it works on the server that
    /// <see cref="ServiceFacade.Instance"/> holds, so it shares that server's state.
    /// </summary>
    public class DataflowService
    {
        private static IDataflowService Service
        {
            get { return ServiceFacade.Instance.DataFlowService; }
        }

        /// <summary>
        /// Whether a dataflow with the ID is stored.
        /// </summary>
        public bool DataflowExists(string dataflowId)
        {
            return Service.DataflowExists(dataflowId);
        }

        /// <summary>
        /// Stores the dataflow an export file holds.
        /// </summary>
        public DataflowDefinition ImportDataflow(string dataflowXml, bool overwrite)
        {
            return Service.ImportDataflow(dataflowXml, overwrite);
        }
    }
}
