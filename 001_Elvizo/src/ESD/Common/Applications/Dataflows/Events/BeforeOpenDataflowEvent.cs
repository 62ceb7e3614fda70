/*
 * Event with no payload; subscribers learn only that it was fired, from its type.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class BeforeOpenDataflowEvent : AbstractEvent
    {
        #region Constructors

        public BeforeOpenDataflowEvent()
        {
        }

        #endregion
    }
}
