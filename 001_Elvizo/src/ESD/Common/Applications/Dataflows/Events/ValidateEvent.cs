using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    /// <summary>
    /// Asks the main window to validate the flow of the editor that has the focus.
    /// </summary>
    public class ValidateEvent : AbstractEvent
    {
        /// <summary>
        /// The nested flow whose result is to be selected once validated, or null for none.
        /// </summary>
        public string Path { get; set; }
    }
}
