using log4net;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages
{
    /// <summary>
    /// Reads the stage descriptors from the server's stage service.
    /// </summary>
    public class DefaultStageDescriptorRetriever : IStageDescriptorRetriever
    {
        /// <summary>
        /// One logger shared by all instances of this retriever.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultStageDescriptorRetriever));

        public DefaultStageDescriptorRetriever()
        {

        }

        public StageDescriptorCollection GetStageDescriptors()
        {
            log.Debug("Retrieving stage descriptors from server");
            // The stage service hands out its catalog as a descriptor retriever; a service that
            // offers none leaves the catalog empty.
            IStageDescriptorRetriever catalog = ServiceFacade.Instance.StageService as IStageDescriptorRetriever;
            if (catalog == null)
            {
                log.Warn("The stage service offers no stage descriptors");
                return new StageDescriptorCollection();
            }
            return catalog.GetStageDescriptors();
        }
    }
}
