/*
 * Describes an embedded flow rename with the old and new names, the canvas id and the stage
 * involved; the constructor fixes these values.
 */
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class EmbeddedFlowRenameEvent : AbstractEvent
    {
        public string OldName { get; private set; }

        public string NewName { get; private set; }

        public string CanvasId { get; private set; }

        public Stage Stage { get; private set; }

        /// <summary>
        /// This is the only publicly writable member, so a handler can set it; it starts false.
        /// </summary>
        public bool Cancel { get; set; }

        public EmbeddedFlowRenameEvent(string oldNm, string newNm, string id, Stage stage)
        {
            OldName = oldNm;
            NewName = newNm;
            CanvasId = id;
            Stage = stage;
        }

    }
}
