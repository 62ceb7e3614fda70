using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised after the user drew a link from one port to another.
    /// </summary>
    public class LinkCreatedEvent : AbstractCanvasObjectEvent
    {
        public LinkCreatedEvent(string canvasID, ICanvasLink canvasLink) : base(canvasID, canvasLink)
        {
        }

        /// <summary>
        /// The new link.
        /// </summary>
        public ICanvasLink CanvasLink
        {
            get { return CanvasObject as ICanvasLink; }
        }
    }
}
