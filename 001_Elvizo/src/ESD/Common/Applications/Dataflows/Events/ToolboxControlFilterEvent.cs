using Elvizo.ESD.ApplicationShell.Events;

using Elvizo.ESD.Dataflows;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class ToolboxControlFilterEvent : AbstractEvent
    {
        /// <summary>
        /// Job is only the field default; the constructor always overwrites it.
        /// </summary>
        private DataflowType dataflowType = DataflowType.Job;

        public ToolboxControlFilterEvent(DataflowType dataflowType)
        {
            this.dataflowType = dataflowType;
        }

        public DataflowType DataflowType
        {
            get { return dataflowType; }
        }
    }
}
