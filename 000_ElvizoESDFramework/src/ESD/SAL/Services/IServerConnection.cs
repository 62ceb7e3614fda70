namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The connection to the server: where it is and who is logged on.
    /// </summary>
    public interface IServerConnection
    {
        /// <summary>
        /// The server's host name.
        /// </summary>
        string Host { get; }

        /// <summary>
        /// The user logged on.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// The URL of the path on the server.
        /// </summary>
        string GetUrl(string path);
    }
}
