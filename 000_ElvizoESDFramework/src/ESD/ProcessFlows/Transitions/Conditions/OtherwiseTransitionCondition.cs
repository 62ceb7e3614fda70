namespace Elvizo.ESD.ProcessFlows.Transitions.Conditions
{
    /// <summary>
    /// The condition of the transition taken when no other transition of its activity fires; the
    /// canvas marks such a transition with a triangle.
    /// </summary>
    public class OtherwiseTransitionCondition : ITransitionCondition
    {
        /// <summary>
        /// How the server's definition writes this condition.
        /// </summary>
        public const string OtherwiseExpression = "otherwise";

        public string Label
        {
            get { return "Otherwise"; }
        }

        public string Expression
        {
            get { return OtherwiseExpression; }
        }
    }
}
