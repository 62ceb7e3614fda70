/*
 * Startup task that loads the given ReportInfoMap when executed; the constructor rejects a null
 * map, so Execute calls Load without a check.
 */
using System;
using log4net;
using Elvizo.ESD.Managers.Startup.Tasks;
using Elvizo.ESD.Dataflows.Reports;

namespace Elvizo.ESD.Dataflows.StartupTasks
{
    public class PopulateReportInfoMap : AbstractStartupTask
    {
        private ReportInfoMap reportInfoMap;

        public PopulateReportInfoMap(ReportInfoMap map)
        {
            if (map == null)
            {
                throw new System.ArgumentNullException("map");
            }

            this.reportInfoMap = map;
        }

        public override void Execute()
        {
            reportInfoMap.Load();
        }
    }
}
