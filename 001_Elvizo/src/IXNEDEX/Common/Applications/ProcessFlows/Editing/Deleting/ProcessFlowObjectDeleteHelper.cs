/*
 * Removes process flow nodes and links from the model structure, the model-to-canvas association,
 * the view, painter and model managers, and the canvas. Every node's incoming and outgoing links
 * are deleted before the node itself. Each delete looks up its canvas object through
 * ModelViewAssociation and then removes the model from ProcessFlow.Structure and drops the
 * association. Associated views, painters and models are shut down and removed from their
 * managers. A DeleteObjectEvent is raised through EventMediator only when the canvas still holds
 * the object. DeleteConfirmed only checks whether the user accepts deleting an activity whose
 * variables other activities use, and removes nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.CM;
using Elvizo.ESD.Flows.FlowEvents.Framework;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Events;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Activities.WrapperView;
using Elvizo.ESD.ProcessFlows.Activities.WrapperView.VariableControlUI;
using Elvizo.ESD.ProcessFlows.Transitions;
using Elvizo.ESD.ProcessFlows.Variables;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Utilities;
using Elvizo.ESD.Utilities.I18N;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Deleting
{
    public class ProcessFlowObjectDeleteHelper
    {
        static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowObjectDeleteHelper));

        private IEventMediator eventMediator;
        private CommonEditorDialogFactory commonEditorDialogFactory;
        private ModelManager modelManager;
        private ViewManager viewManager;
        /// <summary>
        /// The three managers are used without null checks in RemoveFromCaches, so they must be set
        /// before deleting any activity or transition that owns a view, painter or model.
        /// </summary>
        private PainterManager painterManager;

        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        public ModelManager ModelManager
        {
            get { return modelManager; }
            set { modelManager = value; }
        }

        public ViewManager ViewManager
        {
            get { return viewManager; }
            set { viewManager = value; }
        }

        public PainterManager PainterManager
        {
            get { return painterManager; }
            set { painterManager = value; }
        }

        public CommonEditorDialogFactory CommonEditorDialogFactory
        {
            get { return commonEditorDialogFactory; }
            set { commonEditorDialogFactory = value; }
        }

        /// <summary>
        /// With no mediator set, events are dropped and canvas objects are not removed by this
        /// helper.
        /// </summary>
        private void FireEvent(IApplicationEvent applicationEvent)
        {
            if (eventMediator != null)
            {
                eventMediator.FireEvent(applicationEvent);
            }
        }

        public void FireDeleteObjectEvent(ICanvasObject canvasObject)
        {
            if (canvasObject == null)
            {
                throw new ArgumentNullException("canvasObject");
            }

            FireEvent(new DeleteObjectEvent(canvasObject));
        }

        /// <summary>
        /// Entries that are not IProcessFlowNode are skipped. A null or empty list does nothing.
        /// </summary>
        public void Delete(ArrayList nodes, ProcessFlowController controller)
        {
            if (nodes != null && nodes.Count > 0)
            {
                foreach (object o in nodes)
                {
                    if (o is IProcessFlowNode)
                    {
                        IProcessFlowNode activity = o as IProcessFlowNode;
                        // Links go first, so each attached transition is taken out of the
                        // structure and off the canvas before its end activity.
                        DeleteLinks(activity, controller);
                        Delete(activity, controller);
                    }
                }
            }
        }

        private void DeleteLinks(IProcessFlowNode node, ProcessFlowController controller)
        {
            foreach (IProcessFlowLink output in node.OutputTransitions.Transitions)
            {
                Delete(output, controller);
            }

            foreach (IProcessFlowLink input in node.InputTransitions.Transitions)
            {
                Delete(input, controller);
            }
        }

        public void Delete(IProcessFlowLink processFlowLink, ProcessFlowController controller)
        {
            // The canvas link has to be fetched before RemoveAssociation, because once the
            // association is removed it can no longer be looked up.
            ICanvasLink canvasLinkToDelete = controller.ModelViewAssociation.GetAssociatedCanvasObject(processFlowLink) as ICanvasLink;
            controller.ProcessFlow.Structure.Remove(processFlowLink);
            controller.ModelViewAssociation.RemoveAssociation(canvasLinkToDelete, processFlowLink);
            Transition transition = processFlowLink as Transition;
            if (transition != null)
            {
                // A transition has no painter, so null is passed and only its view and model are
                // released.
                RemoveFromCaches(transition.Metadata.TransitionView, null, transition.Metadata.TransitionModel, transition.Metadata.Label);
            }

            // The event is raised only for a link the canvas still holds; a link that no longer
            // has a canvas object, or is already off the canvas, produces no event.
            if (controller.Canvas.Contains(canvasLinkToDelete))
            {
                FireDeleteObjectEvent(canvasLinkToDelete);
            }
        }

        public void Delete(IProcessFlowNode node, ProcessFlowController controller)
        {
            Activity activity = node as Activity;
            if (activity != null)
            {
                // Each variable of the activity is announced as removed on the activity's own flow
                // event mediator. This happens before the node leaves the structure.
                foreach (IActivityVariable variable in activity.Metadata.ActivityWrapperModel.ActivityVariables)
                {
                    log.DebugFormat("Removing variable {0}", variable.Name);
                    activity.FlowEventMediator.FireEvent(new ActivityVariableRemovedEvent(variable));
                }
            }

            // As with links, the canvas node is fetched before its association is removed.
            ICanvasNode canvasNodeToDelete = controller.ModelViewAssociation.GetAssociatedCanvasObject(node) as ICanvasNode;
            controller.ProcessFlow.Structure.Remove(node);
            controller.ModelViewAssociation.RemoveAssociation(canvasNodeToDelete, node);
            if (activity != null)
            {
                // The label and the caches are cleared only for activities; other node types just
                // leave the structure and the association.
                controller.RemoveActivityLabel(node as Activity);
                RemoveFromCaches(activity.View, activity.ActivityPainter, activity.Model, activity.Name);
            }

            if (controller.Canvas.Contains(canvasNodeToDelete))
            {
                FireDeleteObjectEvent(canvasNodeToDelete);
            }
        }

        /// <summary>
        /// Returns false only when other activities use this activity's variables and the dialog
        /// does not return OK. Without a dialog factory, a node that is not an Activity, or no
        /// references, the deletion is confirmed.
        /// </summary>
        public bool DeleteConfirmed(IProcessFlowNode node)
        {
            bool deleteConfirmed = true;

            if (node != null && node is Activity && commonEditorDialogFactory != null)
            {
                Activity activity = node as Activity;
                ActivityWrapperModel activityWrapperModel = activity.Metadata.ActivityWrapperModel;

                // The dictionary serves as a set. An activity that uses two of this activity's
                // variables is listed once in the dialog.
                Dictionary<Activity, Activity> referringActivities = new Dictionary<Activity, Activity>();
                foreach (IActivityVariable variable in activityWrapperModel.ActivityVariables)
                {
                    CheckActivityVariableUsageEvent checkActivityVariableUsageEvent = new CheckActivityVariableUsageEvent(variable);

                    // Handlers fill the event with the activities that use the variable, and its
                    // Activities list is read right after firing.
                    activity.FlowEventMediator.FireEvent(checkActivityVariableUsageEvent);
                    foreach (Activity usageActivity in checkActivityVariableUsageEvent.Activities)
                    {
                        if (!referringActivities.ContainsKey(usageActivity))
                        {
                            referringActivities.Add(usageActivity, usageActivity);
                        }
                    }
                }

                if (referringActivities.Count > 0)
                {
                    ReadOnlyCollection<Activity> activities = new ReadOnlyCollection<Activity>(new List<Activity>(referringActivities.Values));
                    ReferringActivitiesControl control = new ReferringActivitiesControl();
                    control.Activities = activities;
                    control.ActivityName = activity.Name;

                    // The modal dialog confirms only on OK. Cancel, or closing the dialog any
                    // other way, returns false.
                    deleteConfirmed = commonEditorDialogFactory.CreateCommonEditorDialog(control, "Warning", EditorButtons.OK | EditorButtons.Cancel).ShowDialog() == DialogResult.OK;
                }
            }

            return deleteConfirmed;
        }

        /// <summary>
        /// Each object is shut down or disposed before it is removed from its manager. Null
        /// arguments are skipped, so a transition can pass no painter.
        /// </summary>
        private void RemoveFromCaches(IView view, IPainter painter, IModel model, string name)
        {
            if (view != null)
            {
                DisposeObject(view);
                ViewManager.Remove(view);
            }

            if (painter != null)
            {
                painter.Shutdown();
                PainterManager.Remove(painter);
            }

            if (model != null)
            {
                model.Shutdown();
                ModelManager.Remove(model);
            }
        }

        /// <summary>
        /// Objects that do not implement IDisposable are left untouched.
        /// </summary>
        private void DisposeObject(object objectToDispose)
        {
            if (objectToDispose is IDisposable)
            {
                ((IDisposable) objectToDispose).Dispose();
            }
        }
    }
}
