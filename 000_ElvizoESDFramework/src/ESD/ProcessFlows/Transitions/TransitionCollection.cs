using System.Collections;
using System.Collections.Generic;

namespace Elvizo.ESD.ProcessFlows.Transitions
{
    /// <summary>
    /// The transitions that lead into or out of an activity, in the order they were added (which is
    /// the order of the activity's ports on the canvas).
    /// </summary>
    public class TransitionCollection : IEnumerable<Transition>
    {
        private readonly List<Transition> transitions = new List<Transition>();

        public int Count
        {
            get { return transitions.Count; }
        }

        /// <summary>
        /// A copy of the transitions, safe to walk while transitions are removed.
        /// </summary>
        public Transition[] Transitions
        {
            get { return transitions.ToArray(); }
        }

        /// <summary>
        /// Adds the transition once; adding it again does nothing.
        /// </summary>
        public void Add(Transition transition)
        {
            if (transition != null && !transitions.Contains(transition))
            {
                transitions.Add(transition);
            }
        }

        public void Remove(Transition transition)
        {
            transitions.Remove(transition);
        }

        public IEnumerator<Transition> GetEnumerator()
        {
            return transitions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
