namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// Implemented by views and controls that name the help page shown for them.
    /// </summary>
    public interface IHelpTopic
    {
        /// <summary>
        /// Gets the help topic (page) of this view.
        /// </summary>
        string Topic { get; }
    }
}
