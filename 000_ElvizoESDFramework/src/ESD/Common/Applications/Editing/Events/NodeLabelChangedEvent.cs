using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Editing.Events
{
    /// <summary>
    /// Announces that a node of a flow was given another label.
    /// </summary>
    public class NodeLabelChangedEvent : AbstractEvent
    {
        public NodeLabelChangedEvent(string nodeID, string oldLabel, string newLabel)
        {
            NodeID = nodeID;
            OldLabel = oldLabel;
            NewLabel = newLabel;
        }

        public string NodeID { get; private set; }

        public string OldLabel { get; private set; }

        public string NewLabel { get; private set; }
    }
}
