using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    /// <summary>
    /// Raised after a dataflow has been opened; it carries no data.
    /// </summary>
    public class AfterOpenDataflowEvent : AbstractEvent
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AfterOpenDataflowEvent class.
        /// </summary>
        public AfterOpenDataflowEvent()
        {
        }

        #endregion
    }
}
