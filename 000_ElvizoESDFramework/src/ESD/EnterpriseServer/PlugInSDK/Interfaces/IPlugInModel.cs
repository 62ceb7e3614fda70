namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// The model behind a plug-in view: the data a view loads its controls from and stores them
    /// back to, together with the context the plug-in runs in.
    /// </summary>
    public interface IPlugInModel
    {
        /// <summary>
        /// Gets or sets the context the plug-in runs in (view state, dialogs, event mediator, server).
        /// </summary>
        IPlugInContext Context { get; set; }
    }
}
