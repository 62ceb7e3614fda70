namespace Elvizo.ESD.ProcessFlows.Transitions.Conditions
{
    /// <summary>
    /// When a transition fires once the activity it leaves has run.
    /// </summary>
    public interface ITransitionCondition
    {
        /// <summary>
        /// The text the canvas shows for the transition.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// The condition as the server evaluates it.
        /// </summary>
        string Expression { get; }
    }
}
