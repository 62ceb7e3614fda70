namespace Elvizo.ESD.Dataflows
{
    /// <summary>
    /// What a dataflow is run as: a job, a service, a subflow that other flows use, or the child
    /// flow inside a stage.
    /// </summary>
    public enum DataflowType
    {
        Job,
        Service,
        Subflow,
        Child
    }
}
