/*
 * Names the dataflow to open by id, which is fixed at construction and read back through
 * DataflowID.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class OpenDataflowEvent : AbstractEvent
    {
        public string DataflowID
        {
            get { return dataflowID; }
        }

        private string dataflowID = string.Empty;

        public OpenDataflowEvent(string id)
        {
            // Null or empty ids both throw ArgumentNullException.
            if (id == null || id == string.Empty)
                throw new ArgumentNullException("id");

            dataflowID = id;
        }
    }
}
