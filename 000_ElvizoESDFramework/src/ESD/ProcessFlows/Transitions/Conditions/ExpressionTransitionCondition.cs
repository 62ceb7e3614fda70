using System;

namespace Elvizo.ESD.ProcessFlows.Transitions.Conditions
{
    /// <summary>
    /// A condition written as an expression over the results of the activity the transition leaves,
    /// e.g. <c>status == "succeeded"</c>.
    /// </summary>
    public class ExpressionTransitionCondition : ITransitionCondition
    {
        /// <summary>
        /// The condition a new transition starts with: the activity before it succeeded.
        /// </summary>
        public const string SucceededExpression = "status == \"succeeded\"";

        public ExpressionTransitionCondition(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                throw new ArgumentNullException("expression");
            }
            Expression = expression;
        }

        public string Label
        {
            get { return Expression; }
        }

        public string Expression { get; private set; }
    }
}
