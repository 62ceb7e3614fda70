using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user takes a link off a port (by relinking that end elsewhere).
    /// </summary>
    public class LinkRemovedEvent : AbstractCanvasObjectEvent
    {
        public LinkRemovedEvent(string canvasID, ICanvasLink canvasLink, ICanvasPort canvasPort)
            : base(canvasID, canvasLink)
        {
            CanvasPort = canvasPort;
        }

        /// <summary>
        /// The link that left the port.
        /// </summary>
        public ICanvasLink CanvasLink
        {
            get { return CanvasObject as ICanvasLink; }
        }

        /// <summary>
        /// The port the link left.
        /// </summary>
        public ICanvasPort CanvasPort { get; private set; }
    }
}
