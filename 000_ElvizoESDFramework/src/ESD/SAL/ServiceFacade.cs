namespace Elvizo.ESD.SAL
{
    /// <summary>
    /// Holds the program's one <see cref="IServiceFacade"/>. The program's start sets it once the
    /// server connection exists; everything else reads it.
    /// </summary>
    public static class ServiceFacade
    {
        /// <summary>
        /// The program's way to the server.
        /// </summary>
        public static IServiceFacade Instance { get; set; }
    }
}
