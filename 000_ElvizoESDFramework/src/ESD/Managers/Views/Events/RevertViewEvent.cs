using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Managers.Views.Events
{
    /// <summary>
    /// Asks the view with the given ID to put back its model's values.
    /// </summary>
    public class RevertViewEvent : AbstractEvent
    {
        /// <summary>
        /// The ID of the view the event is about.
        /// </summary>
        public string ViewID { get; private set; }
    }
}
