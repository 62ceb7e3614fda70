/*
 * Identifies an object to locate on a canvas by dataflow id and object id, both fixed at
 * construction.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class FindDataflowObjectOnCanvasEvent : AbstractEvent
    {
        public string DataflowID
        {
            get { return dataflowID; }
        }
        public string ObjectID
        {
            get { return objectID; }
        }

        private string dataflowID = string.Empty;
        private string objectID = string.Empty;

        public FindDataflowObjectOnCanvasEvent(string dataflowID, string objectID)
        {
            // Only the object id is required, and a null or empty one throws. The dataflow id is
            // stored unchecked and may be null.
            if (objectID == null || objectID == string.Empty)
                throw new ArgumentNullException("objectID");

            this.dataflowID = dataflowID;
            this.objectID = objectID;
        }
    }

}
