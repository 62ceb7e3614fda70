namespace Elvizo.ESD.Flows.FlowAccess
{
    /// <summary>
    /// The access an open flow was given: full for a flow this client checked out, modify for one it
    /// could not check out, view for a read-only copy.
    /// </summary>
    public interface IFlowAccessMode
    {
        /// <summary>
        /// True when every permission asked for is granted.
        /// </summary>
        bool Allows(FlowPermissions permission);
    }
}
