using Elvizo.ESD.Common.Applications.Dataflows;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions
{
    using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

    /// <summary>
    /// Context menu actions for a channel
    /// </summary>
    public class ChannelContextActions
    {
        private IEventMediator eventMediator;
        private Channel channel;
        private object context;

        /// <summary>
        /// Gets or sets the event mediator
        /// </summary>
        /// <value>
        /// The event mediator
        /// </value>
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public object Context
        {
            get
            {
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="dataflowChannel">A dataflow channel</param>
        public ChannelContextActions(IDataflowChannel dataflowChannel)
        {
            if (dataflowChannel == null)
            {
                throw new System.ArgumentNullException(Properties.Resources.ObjNullException);
            }

            // Any IDataflowChannel that is not a concrete Channel is rejected here, so every later
            // member can rely on channel being non-null.
            this.channel = dataflowChannel as Channel;

            if (this.channel == null)
            {
                // The two resource strings are passed to ArgumentException as message and
                // paramName, in that order.
                throw new System.ArgumentException(
                  Properties.Resources.DataflowChannel, Properties.Resources.MustBeChannelType);
            }
        }

        /// <summary>
        /// Called when a connection to a channel is to be deleted
        /// </summary>
        public void OnDeleteChannel()
        {
            if (eventMediator != null)
            {
                RemoveChannelEvent removeChannelEvent = new RemoveChannelEvent(channel);
                eventMediator.FireEvent(removeChannelEvent);
            }
        }

        /// <summary>
        /// Called when options for a channel is to be edited
        /// </summary>
        public void OnEditChannel()
        {
            channel.ShowView();
        }

        /// <summary>
        /// Called when we want to add an inspection point to a channel
        /// </summary>
        public void OnAddInspectionPoint()
        {
            if (eventMediator != null)
            {
                InspectionPointAddEvent inspectionPointAddEvent = new InspectionPointAddEvent(channel);
                eventMediator.FireEvent(inspectionPointAddEvent);
            }
        }

        /// <summary>
        /// Called when we want to delete an inspection point from a channel
        /// </summary>
        public void OnDeleteInspectionPoint()
        {
            if (eventMediator != null)
            {
                // Context must hold an InspectionPoint when this runs, otherwise the cast throws
                // InvalidCastException; a null Context passes the cast unchanged.
                var remInspPoiEvent = new RemoveInspectionPointEvent((InspectionPoint)Context);
                eventMediator.FireEvent(remInspPoiEvent);
            }
        }
    }
}
