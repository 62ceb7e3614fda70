/*
 * Carries the added viewable node and its path, both freely settable and unchecked.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class DocumentNodeAddedEvent : AbstractEvent
    {
        public IViewable ActiveNode { get; set; }
        public string Path { get; set; }
    }
}
