/*
 * Carries the deleted viewable node and its path; both are plain settable properties with no
 * checks.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class DocumentNodeDeletedEvent : AbstractEvent
    {
        public IViewable ActiveNode { get; set; }
        public string Path { get; set; }
    }
}
