namespace Elvizo.ESD.Common.Applications.Dataflows.Runner
{
    /// <summary>
    /// The outcome of running the open flow on the server: whether it was submitted, the ID of the
    /// execution it started, and whether that is a process flow's execution or a job's.
    /// </summary>
    /// <remarks>
    /// Declared here, beside <see cref="Elvizo.ESD.Common.Applications.Editing.EditingContext"/>,
    /// whose <c>Run</c> returns it, because the framework cannot refer to the dataflows application.
    /// </remarks>
    public class RunResults
    {
        public bool Success { get; set; }

        public string ExecutionID { get; set; }

        public bool IsProcessFlow { get; set; }
    }
}
