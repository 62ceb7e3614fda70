/*
 * Carries a dataflow id for the pre-open stage, set once and exposed read-only.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class PreOpenDataflowEvent : AbstractEvent
    {
        public string DataflowID
        {
            get { return dataflowID; }
        }

        private string dataflowID = string.Empty;

        public PreOpenDataflowEvent(string id)
        {
            // A null or empty id throws ArgumentNullException.
            if (id == null || id == string.Empty)
                throw new ArgumentNullException("id");

            dataflowID = id;
        }
    }
}
