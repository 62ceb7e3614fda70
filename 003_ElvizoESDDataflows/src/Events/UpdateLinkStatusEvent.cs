using System;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ClientInterfaces;

namespace Elvizo.ESD.Dataflows.Events
{
    /// <summary>
    /// Event carrying the display state of one link; each nullable flag left null means that aspect
    /// of the link is not being changed.
    /// </summary>
    public class UpdateLinkStatusEvent : AbstractEvent
    {
        /// <summary>
        /// A channel is required because handlers identify the link to restyle through it.
        /// </summary>
        public UpdateLinkStatusEvent(IDataflowChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            this.DataflowChannel = channel;
        }

        /// <summary>
        /// Gets an instance of the affected <see cref="IDataflowChannel"/>.
        /// </summary>
        public IDataflowChannel DataflowChannel { get; private set; }

        /// <summary>
        /// Gets or sets whether the link has a mapping associated with it.
        /// </summary>
        public bool? HasMapping { get; set; }

        /// <summary>
        /// Gets or sets whether the link has a conversion associated with it.
        /// </summary>
        public bool? HasConversion { get; set; }
        
        /// <summary>
        /// Gets or sets whether the link has an error style.
        /// </summary>
        public bool? HasError { get; set; }

        /// <summary>
        /// Gets or sets whether the link has a warning style.
        /// </summary>
        public bool? HasWarning { get; set; }
    }
}
