using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;

namespace Elvizo.ESD.ProcessFlows
{
    /// <summary>
    /// The activities and transitions of a process flow. An activity added here joins the flow's own
    /// mediator; a transition removed here is also taken off the activities it joined.
    /// </summary>
    public class ProcessFlowStructure : IEnumerable
    {
        private readonly List<IProcessFlowObject> objects = new List<IProcessFlowObject>();
        private IEventMediator flowEventMediator;

        /// <summary>
        /// The mediator shared by the flow's activities.
        /// </summary>
        public IEventMediator FlowEventMediator
        {
            get { return flowEventMediator; }
            set
            {
                flowEventMediator = value;
                foreach (Activity activity in objects.OfType<Activity>())
                {
                    activity.FlowEventMediator = value;
                }
            }
        }

        /// <summary>
        /// A copy of the objects, in the order they were added.
        /// </summary>
        public IProcessFlowObject[] Objects
        {
            get { return objects.ToArray(); }
        }

        /// <summary>
        /// A copy of the transitions.
        /// </summary>
        public Transition[] Transitions
        {
            get { return objects.OfType<Transition>().ToArray(); }
        }

        /// <summary>
        /// A copy of the activities.
        /// </summary>
        public Activity[] Activities
        {
            get { return objects.OfType<Activity>().ToArray(); }
        }

        public void Add(IProcessFlowObject processFlowObject)
        {
            if (processFlowObject == null)
            {
                throw new ArgumentNullException("processFlowObject");
            }
            if (objects.Contains(processFlowObject))
            {
                return;
            }
            objects.Add(processFlowObject);
            var activity = processFlowObject as Activity;
            if (activity != null)
            {
                activity.FlowEventMediator = flowEventMediator;
            }
        }

        public void Remove(IProcessFlowObject processFlowObject)
        {
            if (processFlowObject == null || !objects.Remove(processFlowObject))
            {
                return;
            }
            var transition = processFlowObject as Transition;
            if (transition != null)
            {
                if (transition.FromActivity != null)
                {
                    transition.FromActivity.OutputTransitions.Remove(transition);
                }
                if (transition.ToActivity != null)
                {
                    transition.ToActivity.InputTransitions.Remove(transition);
                }
            }
            var activity = processFlowObject as Activity;
            if (activity != null)
            {
                activity.FlowEventMediator = null;
            }
        }

        public bool Contains(IProcessFlowObject processFlowObject)
        {
            return processFlowObject != null && objects.Contains(processFlowObject);
        }

        /// <summary>
        /// The object with the ID, or null.
        /// </summary>
        public IProcessFlowObject FindByID(string id)
        {
            return objects.FirstOrDefault(o => o.ID == id);
        }

        /// <summary>
        /// The activity with the label, or null.
        /// </summary>
        public IProcessFlowObject FindByName(string label)
        {
            return objects.OfType<Activity>().FirstOrDefault(a => a.Name == label);
        }

        /// <summary>
        /// Gives every object a new ID.
        /// </summary>
        public void RegenerateAllIDs()
        {
            foreach (IProcessFlowObject processFlowObject in objects)
            {
                processFlowObject.RegenerateID();
            }
        }

        /// <summary>
        /// Removes every object and releases the activities.
        /// </summary>
        public void Clear()
        {
            foreach (Activity activity in objects.OfType<Activity>())
            {
                activity.Dispose();
            }
            objects.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return Objects.GetEnumerator();
        }
    }
}
