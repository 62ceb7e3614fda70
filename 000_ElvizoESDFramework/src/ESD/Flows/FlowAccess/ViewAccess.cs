namespace Elvizo.ESD.Flows.FlowAccess
{
    /// <summary>
    /// The access of a read-only copy, e.g. the snapshot of a run shown in its execution details:
    /// nothing may be changed.
    /// </summary>
    public class ViewAccess : IFlowAccessMode
    {
        public bool Allows(FlowPermissions permission)
        {
            return permission == FlowPermissions.None;
        }
    }
}
