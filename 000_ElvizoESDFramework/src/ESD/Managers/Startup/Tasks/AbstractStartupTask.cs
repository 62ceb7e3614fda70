namespace Elvizo.ESD.Managers.Startup.Tasks
{
    /// <summary>
    /// A piece of work the program's start runs, in order, before the main window opens.
    /// </summary>
    public abstract class AbstractStartupTask
    {
        /// <summary>
        /// Does the task's work.
        /// </summary>
        public abstract void Execute();
    }
}
