using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Inspection.Events
{
    /// <summary>
    /// Asks for the inspection results of a subflow to be shown: the subflow is inspected with the
    /// data its stage receives in the current flow.
    /// </summary>
    public class ShowInspectionResultsEvent : AbstractEvent
    {
        private readonly string dataflowID;

        /// <summary>
        /// The ID of the subflow to inspect.
        /// </summary>
        public string DataflowID
        {
            get { return dataflowID; }
        }

        /// <summary>
        /// A null or empty id throws, so DataflowID is never empty.
        /// </summary>
        public ShowInspectionResultsEvent(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");

            dataflowID = id;
        }
    }
}
