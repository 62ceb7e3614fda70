/*
 * Carries a dataflow id, set once in the constructor and read through DataflowID.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class UsedByDataflowsEvent : AbstractEvent
    {
        public string DataflowID
        {
            get { return dataflowID; }
        }

        private string dataflowID = string.Empty;

        public UsedByDataflowsEvent(string id)
        {
            // Null and zero-length ids both throw ArgumentNullException.
            if (id == null || id.Length == 0)
                throw new ArgumentNullException("id");

            dataflowID = id;
        }
    }
}
