using Elvizo.ESD.EnterpriseServer.PlugInSDK.Services;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways
{
    /// <summary>
    /// Gives the file server service shared by the program.
    /// </summary>
    public class FileServerServiceFactory
    {
        private static readonly FileServerServiceFactory instance = new FileServerServiceFactory();

        private readonly IFileServerService fileServerService = new FileServerService();

        private FileServerServiceFactory()
        {
        }

        /// <summary>
        /// Gets the factory.
        /// </summary>
        public static FileServerServiceFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the file server service.
        /// </summary>
        public IFileServerService FileServerService
        {
            get { return fileServerService; }
        }
    }
}
