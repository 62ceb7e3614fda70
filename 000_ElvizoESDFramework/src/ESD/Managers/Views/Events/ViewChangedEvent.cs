using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Managers.Views.Events
{
    /// <summary>
    /// Tells that the view with the given ID changed its model's values.
    /// </summary>
    public class ViewChangedEvent : AbstractEvent
    {
        public ViewChangedEvent(string viewID)
        {
            ViewID = viewID;
        }

        /// <summary>
        /// The ID of the view the event is about.
        /// </summary>
        public string ViewID { get; private set; }
    }
}
