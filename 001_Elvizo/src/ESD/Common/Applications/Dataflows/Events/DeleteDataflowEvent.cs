/*
 * Asks for a dataflow to be deleted, identified by id, using the cancellable event base.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class DeleteDataflowEvent : AbstractCancellableEvent        
    {        
        public string DataflowID
        {
            get { return id; }
        }

        private string id = string.Empty;

        public DeleteDataflowEvent(string dataflowID)
        {
            // Null and empty ids both throw ArgumentNullException, so DataflowID is never null or
            // empty once built.
            if (dataflowID == null || dataflowID == string.Empty)
                throw new ArgumentNullException("dataflowID");

            id = dataflowID;
        }
    }
}
