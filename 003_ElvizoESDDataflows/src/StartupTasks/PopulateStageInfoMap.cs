/*
 * Startup task that, when executed, first calls Initialize on the stage service held by the
 * ServiceFacade singleton and then loads the given StageInfoMap, in that order. A null map is
 * rejected at construction.
 */
using System;
using log4net;
using Elvizo.ESD.Managers.Startup.Tasks;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.SAL;

namespace Elvizo.ESD.Dataflows.StartupTasks
{
    public class PopulateStageInfoMap : AbstractStartupTask
    {
        private StageInfoMap stageInfoMap;

        public PopulateStageInfoMap(StageInfoMap map)
        {
            if (map == null)
            {
                throw new System.ArgumentNullException("map");
            }

            this.stageInfoMap = map;
        }

        public override void Execute()
        {
            ServiceFacade.Instance.StageService.Initialize();
            stageInfoMap.Load();
        }
    }
}
