/*
 * Wraps a required collection of filter names, exposed read-only after construction.
 */
using System;
using System.Collections.Specialized;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class ToolboxFilterEvent : AbstractEvent
	{
        private StringCollection filterNames;

        public ToolboxFilterEvent(StringCollection FilterNames)
        {
            // A null collection throws, an empty one is accepted, and the same instance is kept.
            if (FilterNames == null)
                throw new ArgumentNullException("FilterNames");

            filterNames = FilterNames;
        }

        public StringCollection FilterNames
        {
            get { return filterNames; }
        }
	}
}
