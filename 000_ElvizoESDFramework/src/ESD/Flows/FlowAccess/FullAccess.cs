namespace Elvizo.ESD.Flows.FlowAccess
{
    /// <summary>
    /// The access of a flow this client owns (checked out, or new): everything is allowed.
    /// </summary>
    public class FullAccess : IFlowAccessMode
    {
        public bool Allows(FlowPermissions permission)
        {
            return true;
        }
    }
}
