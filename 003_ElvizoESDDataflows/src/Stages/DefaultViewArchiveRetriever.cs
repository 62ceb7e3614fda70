using log4net;

using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages
{
    /// <summary>
    /// The stage view archives of the server. The stage views are built into the program and no
    /// archive is downloaded, so a reload of the stage catalog has no cached archive to drop.
    /// </summary>
    public class DefaultViewArchiveRetriever : IViewArchiveRetriever
    {
        /// <summary>
        /// One logger shared by all instances of this retriever.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultViewArchiveRetriever));

        public DefaultViewArchiveRetriever()
        {

        }

        public void Refresh()
        {
            log.Debug("No view archives cached; nothing to refresh");
        }
    }
}
