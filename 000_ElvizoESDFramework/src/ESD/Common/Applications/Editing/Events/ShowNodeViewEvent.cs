using System;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.Common.Applications.Editing.Events
{
    /// <summary>
    /// Asks for the settings dialog of a node; the editing context whose flow holds the node opens it.
    /// </summary>
    public class ShowNodeViewEvent : AbstractEvent
    {
        public ShowNodeViewEvent(IViewable node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            Node = node;
        }

        public IViewable Node { get; private set; }
    }
}
