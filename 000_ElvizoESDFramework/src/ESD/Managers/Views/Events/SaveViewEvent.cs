using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Managers.Views.Events
{
    /// <summary>
    /// Asks the view with the given ID to save its values to its model.
    /// </summary>
    public class SaveViewEvent : AbstractEvent
    {
        public SaveViewEvent(string viewID)
        {
            ViewID = viewID;
        }

        /// <summary>
        /// The ID of the view the event is about.
        /// </summary>
        public string ViewID { get; private set; }

        /// <summary>
        /// Set by the sender once it has validated the view.
        /// </summary>
        public bool HasValidated { get; set; }

        /// <summary>
        /// The result of the sender's validation.
        /// </summary>
        public bool IsValid { get; set; }
    }
}
