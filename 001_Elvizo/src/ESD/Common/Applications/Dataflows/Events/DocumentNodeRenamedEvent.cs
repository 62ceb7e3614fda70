/*
 * Holds a node's old and new names as settable, unvalidated properties.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class DocumentNodeRenamedEvent : AbstractEvent
    {
        public string NewName { get; set; }
        public string OldName { get; set; }
    }
}
