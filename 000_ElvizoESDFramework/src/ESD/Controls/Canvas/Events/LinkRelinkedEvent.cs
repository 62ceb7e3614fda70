using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised after the user dragged one end of a link onto another port.
    /// </summary>
    public class LinkRelinkedEvent : AbstractCanvasObjectEvent
    {
        public LinkRelinkedEvent(string canvasID, ICanvasLink canvasLink, ICanvasPort originalStartPort,
                                 ICanvasPort originalEndPort, bool forwards)
            : base(canvasID, canvasLink)
        {
            OriginalStartPort = originalStartPort;
            OriginalEndPort = originalEndPort;
            Forwards = forwards;
        }

        /// <summary>
        /// The relinked link.
        /// </summary>
        public ICanvasLink CanvasLink
        {
            get { return CanvasObject as ICanvasLink; }
        }

        /// <summary>
        /// The link's from-port before the relink.
        /// </summary>
        public ICanvasPort OriginalStartPort { get; private set; }

        /// <summary>
        /// The link's to-port before the relink.
        /// </summary>
        public ICanvasPort OriginalEndPort { get; private set; }

        /// <summary>
        /// True when the to-end was moved, false when the from-end was.
        /// </summary>
        public bool Forwards { get; private set; }
    }
}
