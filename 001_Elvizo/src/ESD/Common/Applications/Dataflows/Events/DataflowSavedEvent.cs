/*
 * Reports a saved dataflow through the flow-saved interface, carrying its id and the ChangeTypes
 * value describing what was dirty.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class DataflowSavedEvent : AbstractEvent, IFlowSavedEvent
    {
    	private readonly ChangeTypes dirtyType;
    	
        public string FlowID
        {
            get { return id; }
        }
        
        public ChangeTypes DirtyType
    	{
    		get {
    			return dirtyType;
    		}
    	}

        private string id = string.Empty;
        
        public DataflowSavedEvent(string dataflowID, ChangeTypes DirtyType)
        {
            // A null or empty id throws ArgumentNullException before either field is set, so
            // FlowID is never null or empty once built.
            if (string.IsNullOrEmpty(dataflowID))
                throw new ArgumentNullException("dataflowID");

            id = dataflowID;
            dirtyType = DirtyType;
        }
    }
}
