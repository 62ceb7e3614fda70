using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// Operator that updates the status flags of a canvas link.
    /// </summary>
    public class LinkStatusUpdatedOperator : IDataflowOperator
    {
        #region -- IDataflowOperator Members --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller,
            IApplicationEvent applicationEvent)
        {
            return applicationEvent is UpdateLinkStatusEvent;
        }

        /// <summary>
        /// Operates the specified application event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation returns an error and should terminate
        /// the loop; otherwise, false.</returns>
        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            // The cast is safe because CanOperate accepts only UpdateLinkStatusEvent.
            UpdateLinkStatusEvent evt = (UpdateLinkStatusEvent)applicationEvent;
            CanvasLink graphLink = 
                controller.ModelViewAssociation.GetAssociatedCanvasObject(evt.DataflowChannel) as CanvasLink;

            if (graphLink != null)
            {
                // Each flag is nullable. A null flag leaves the link's current value as it is, so
                // an event can change only some of the flags.
                if (evt.HasConversion != null)
                {
                    graphLink.HasConversion = (bool)evt.HasConversion;
                }
                if (evt.HasError != null)
                {
                    graphLink.HasError = (bool)evt.HasError;
                }
                if (evt.HasMapping != null)
                {
                    graphLink.HasMapping = (bool)evt.HasMapping;
                }
                if (evt.HasWarning != null)
                {
                    graphLink.HasWarning = (bool) evt.HasWarning;
                }
                // Called once, after all flags are set, so the link redraws with every change
                // together.
                graphLink.UpdateLinkStatus();
            }

            // Always returns false, even when the channel has no link on the canvas.
            return false;
        }

        #endregion
    }
}
