/*
 * Announces a dataflow change with the dataflow id and a ChangeTypes value, both fixed at
 * construction.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class DataflowChangedEvent : AbstractEvent
    {
		private readonly ChangeTypes dirtyType;
		
        public string DataflowID
        {
            get { return id; }
        }
        
        public ChangeTypes DirtyType
        {
			get { return dirtyType; }
		}
		
        /// <summary>
        /// The constructor always overwrites this default, so a null argument leaves the id null,
        /// not empty.
        /// </summary>
        private readonly string id = string.Empty;

        public DataflowChangedEvent(string dataflowID, ChangeTypes DirtyType)
        {            
            id = dataflowID;
            dirtyType = DirtyType;
        }
    }
}
