/*
 * Startup task that, when executed, reads the stage service property of the ServiceFacade
 * singleton and discards the value, so that property's getter runs at startup. Unlike
 * PopulateStageInfoMap, it neither calls Initialize nor loads a map. The constructor rejects a
 * null retriever.
 */
using System;
using log4net;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Managers.Startup.Tasks;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.SAL;

namespace Elvizo.ESD.Dataflows.StartupTasks
{
    public class PrePopulateStageInfoMap : AbstractStartupTask
    {
        private IStageItemRetriever stageItemRetriever;

        public PrePopulateStageInfoMap(IStageItemRetriever retriever)
        {
            if (retriever == null)
            {
                throw new System.ArgumentNullException("retriever");
            }

            stageItemRetriever = retriever;
        }

        public override void Execute()
        {
            this.CreateTransform();

            // Pre-cache stage service
            _ = ServiceFacade.Instance.StageService;
        }

        private void CreateTransform()
        {
        }
    }
}
