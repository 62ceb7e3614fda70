/*
 * Holds the parts of one built-in dataflow node: event mediator, stage model, view, painter, id
 * and label. All are plain settable properties except Label. Setting Label goes through SetLabel,
 * which can raise a NodeLabelChangedEvent on the mediator.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.Dataflows.BuiltIns {
    public class BuiltInMetadata {
        private IEventMediator eventMediator;
        private IStageModel model;
        private IView view;
        private IPainter painter;

        private string id = string.Empty;
        private string label = string.Empty;

        public IEventMediator EventMediator {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        public IStageModel BuiltInModel {
            get { return model; }
            set { model = value; }
        }

        public IView BuiltInView {
            get { return view; }
            set { view = value; }
        }

        public IPainter BuiltInPainter {
            get { return painter; }
            set { painter = value; }
        }

        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        public string Label
        {
            get { return label; }
            set { SetLabel(value); }
        }

        /// <summary>
        /// An event fires only when the value really changes, the previous label was not empty and
        /// a mediator is set, so the first naming is silent. Example: "" to "Input" fires nothing,
        /// then "Input" to "Source" fires with old "Input" and new "Source".
        /// </summary>
        private void SetLabel( String newLabel ) {
            String oldLabel = label;
            if ( newLabel != label ) {
                label = newLabel;
                if ( oldLabel.CompareTo(string.Empty)!= 0 && eventMediator != null) {
                    eventMediator.FireEvent( new NodeLabelChangedEvent(id, oldLabel, newLabel) );
                }
            }
        }
    }
}
