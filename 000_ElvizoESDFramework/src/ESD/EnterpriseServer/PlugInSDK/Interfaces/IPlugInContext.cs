namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// What a plug-in's model and view share: the server they work against, and the services the
    /// host hands them.
    /// </summary>
    public interface IPlugInContext
    {
        /// <summary>
        /// The id of the server the plug-in works against.
        /// </summary>
        string ServerId { get; set; }

        /// <summary>
        /// The service of type <typeparamref name="T"/> the host gave the context, or null.
        /// </summary>
        T GetInterface<T>();
    }
}
