namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// Implemented by help topic providers whose topic is prefixed with the help prefix of the
    /// dialog that shows them.
    /// </summary>
    public interface IHelpPrefix
    {
        /// <summary>
        /// Gets a value indicating whether the topic takes the dialog's help prefix.
        /// </summary>
        bool HasPrefix { get; }
    }
}
