/*
 * Pairs a canvas port with a canvas link so the link that was detached from a dynamic port can be
 * recognised later. The constructor rejects null for either argument, and the pair cannot be
 * changed after construction. Match compares a link with the stored pair and returns the stored
 * port only when that same link object is attached to it again.
 */
using System;
using Elvizo.ESD.Controls.Canvas.Objects;
using log4net;
using Elvizo.ESD.Dataflows;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
	public class DynamicPortTracker
	{
        #region Fields

        /// <summary>
        /// Logs the port ID when a tracker is created.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DynamicPortTracker));
        private ICanvasPort port = null;
        private ICanvasLink link = null;

        #endregion Fields

        #region Constructors

        public DynamicPortTracker(ICanvasPort canvasPort, ICanvasLink canvasLink)
		{
			if (canvasPort == null) throw new ArgumentNullException("canvasPort");
			if (canvasLink == null) throw new ArgumentNullException("canvasLink");

			port = canvasPort;
			link = canvasLink;

            log.DebugFormat("Constructed with port id {0}", port.ID);
		}

        #endregion Constructors

        #region Properties

        public ICanvasPort Port
        {
            get { return port; }
        }

        public ICanvasLink Link
        {
            get { return link; }
        }

        #endregion Properties

        #region Members

        /// <summary>
        /// Returns the associated port of a matching link, or null if the link does not match
        /// </summary>
        /// <param name="canvasLink"></param>
        /// <returns></returns>
		public ICanvasPort Match(ICanvasLink canvasLink)
		{
			// Stays null unless the link is the same instance as the stored one and one of its
			// ends is the stored port.
			ICanvasPort matchedPort = null;

			// Compares references, not contents, so an equal but different link object does not
			// match.
			if (canvasLink == link)
			{
				// The From end is checked first. If the stored port is at both ends, the From port
				// is the one returned.
				if (canvasLink.FromCanvasPort == port)
                {
                    matchedPort = canvasLink.FromCanvasPort;
                }
                else if (canvasLink.ToCanvasPort == port)
                {
                    matchedPort = canvasLink.ToCanvasPort;
                }
			}

            return matchedPort;
		}

        #endregion Members
    }
}
