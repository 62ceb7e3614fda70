namespace Elvizo.ESD.Flows.FlowAccess
{
    /// <summary>
    /// The access of a flow opened without the server's checkout: it may still be edited locally (the
    /// save helpers refuse to store it until it is checked out).
    /// </summary>
    public class ModifyAccess : IFlowAccessMode
    {
        private const FlowPermissions Granted = FlowPermissions.Write | FlowPermissions.Edit | FlowPermissions.Modify
                                                | FlowPermissions.Modifier | FlowPermissions.Compose | FlowPermissions.UpdateFlow;

        public bool Allows(FlowPermissions permission)
        {
            return (permission & Granted) == permission;
        }
    }
}
