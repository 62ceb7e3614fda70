// Stands in for the enterprise server's access control: the signed-in user holds every permission, except writing or deleting a flow another user has checked out.
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The access control of the in-process server, which has one user: the signed-in one.
    /// </summary>
    public class InProcessAclService : IAclService
    {
        private const string DataflowEntity = "Platform.Dataflow";
        private const string ProcessFlowEntity = "Platform.ProcessFlow";

        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessAclService(ServerState state)
        {
            this.state = state;
        }

        public bool HasPermission(string entityId, string entityType, int permission)
        {
            if ((permission & (Permissions.Write | Permissions.Delete)) == 0 || entityId == null)
            {
                return true;
            }
            lock (state.SyncRoot)
            {
                string holder = null;
                FlowRecord<DataflowDefinition> dataflow;
                FlowRecord<ProcessFlowDefinition> processFlow;
                if (entityType == DataflowEntity && state.Dataflows.TryGetValue(entityId, out dataflow))
                {
                    holder = dataflow.CheckedOutBy;
                }
                else if (entityType == ProcessFlowEntity && state.ProcessFlows.TryGetValue(entityId, out processFlow))
                {
                    holder = processFlow.CheckedOutBy;
                }
                return holder == null || holder == state.UserName;
            }
        }
    }
}
