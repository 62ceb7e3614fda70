using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when a port was added to a node that takes dynamic ports, so the model can get a
    /// matching port.
    /// </summary>
    public class PortCreatedEvent : AbstractCanvasObjectEvent
    {
        public PortCreatedEvent(string canvasID, ICanvasPort canvasPort) : base(canvasID, canvasPort)
        {
        }

        /// <summary>
        /// The new port.
        /// </summary>
        public ICanvasPort CanvasPort
        {
            get { return CanvasObject as ICanvasPort; }
        }
    }
}
