/*
 * Carries a record of a rename: the old and new names, the embedded flow name, the parent flow
 * name and the canvas id. The constructor sets all five once, and read-only properties expose them
 * to satisfy the rename-event interface.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class BuiltInRenamedEvent : AbstractEvent, IRenamedEvent
    {
        private readonly string _oldName;
        private readonly string _newName;
        private readonly string _embeddedFlowName;
        private readonly string _parentFlowName;
        private readonly string _canvasId;

        public string OldName
        {
            get { return _oldName; }
        }

        public string NewName
        {
            get { return _newName; }
        }

        public string EmbeddedFlowName
        {
            get { return _embeddedFlowName; }
        }

        public string ParentFlowName
        {
            get { return _parentFlowName; }
        }

        public string CanvasId
        {
            get { return _canvasId; }
        }

        /// <summary>
        /// Stores each argument exactly as given. None is checked, so any value may be null or
        /// empty and handlers must allow for that.
        /// </summary>
        public BuiltInRenamedEvent(string oldNm, string newNm, string embeddedFlowName, string parentFlowName, string canvasId)
        {
            _oldName = oldNm;
            _newName = newNm;
            _embeddedFlowName = embeddedFlowName;
            _parentFlowName = parentFlowName;
            _canvasId = canvasId;
        }

    }


}
