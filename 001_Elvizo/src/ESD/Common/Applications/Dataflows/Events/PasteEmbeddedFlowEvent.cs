/*
 * Carries the canvas id and the list of pasted stages. The constructor stores both unchecked, and
 * both stay publicly settable.
 */
using System.Collections.Generic;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public  class PasteEmbeddedFlowEvent : AbstractEvent
    {
        public string CanvasId { get; set; }
        public List<Stage> PastedStages { get; set; }

        public PasteEmbeddedFlowEvent(string id, List<Stage> pastedStages)
        {
            CanvasId = id;
            PastedStages = pastedStages;
        }

    }
}
