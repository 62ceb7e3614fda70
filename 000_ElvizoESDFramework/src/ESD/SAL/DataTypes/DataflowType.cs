namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// What a stored dataflow is run as. The values are the type codes of DataflowDescriptor.Type.
    /// </summary>
    public enum DataflowType
    {
        SUBFLOW = 0,
        SERVICE = 1,
        JOB = 2,
        CHILD = 3
    }
}
