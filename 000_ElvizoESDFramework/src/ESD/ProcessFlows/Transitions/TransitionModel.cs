/*
 * Holds the one condition that a transition's settings dialog edits, under a fresh GUID ID per
 * instance. The condition can never be null, and Initialize and Shutdown do nothing.
 */
using System;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.ProcessFlows.Transitions.Conditions;

namespace Elvizo.ESD.ProcessFlows.Transitions
{
    /// <summary>
    /// The settings of a transition, as its settings dialog edits them: its condition.
    /// </summary>
    public class TransitionModel : IModel
    {
        private ITransitionCondition condition;

        public TransitionModel(ITransitionCondition condition)
        {
            ID = Guid.NewGuid().ToString();
            Condition = condition;
        }

        public string ID { get; private set; }

        public ITransitionCondition Condition
        {
            get { return condition; }
            set
            {
                // The constructor also goes through this setter, so a null condition fails at
                // construction too.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                condition = value;
            }
        }

        public void Initialize()
        {
        }

        public void Shutdown()
        {
        }
    }
}
