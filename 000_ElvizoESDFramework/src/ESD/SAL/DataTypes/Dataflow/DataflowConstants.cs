namespace Elvizo.ESD.SAL.DataTypes.Dataflow
{
    /// <summary>
    /// The type codes of the items in the server explorer; the dataflow codes are those of DataflowType.
    /// </summary>
    public enum DataflowConstants
    {
        FOLDER = -1,
        SUBFLOW = 0,
        SERVICE = 1,
        JOB = 2,
        PROCESS_FLOW = 4
    }
}
