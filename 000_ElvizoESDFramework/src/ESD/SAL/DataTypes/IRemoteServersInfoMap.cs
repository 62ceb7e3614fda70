namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The remote servers known to the server, with their availability.
    /// </summary>
    public interface IRemoteServersInfoMap
    {
        /// <summary>
        /// Reloads the servers and tests each.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Whether the server with the ID answered the last test.
        /// </summary>
        bool IsRemoteServerAvailable(string serverId);
    }
}
