namespace Elvizo.ESD.Options.OptionsView.Wrapper
{
    /// <summary>
    /// A view whose stage can be routed to run on a remote server.
    /// </summary>
    public interface IRemoteRouting
    {
        bool HasRemoteRouting { get; }

        /// <summary>
        /// The title to show for the stage, naming the remote server it is routed to.
        /// </summary>
        string GetRemoteStageTitle(string title);
    }
}
