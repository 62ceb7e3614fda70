using log4net;

using Elvizo.ESD.Controls.Canvas.Objects;

using Elvizo.ESD.ProcessFlows;

using Elvizo.ESD.ProcessFlows.Transitions.Conditions;

namespace Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Canvas
{
    /// <summary>
    /// Helper class that assist in setting up the default graphics for a link.
    /// This class will be used by the canvas transition helper when a leg is being
    /// drawn from a source to a destination.
    /// 
    /// </summary>
    public class TransitionLinkHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (TransitionLinkHelper));

        /// <summary>
        /// The arguments must be a Transition and a CanvasActivityLink. The as casts give null for
        /// anything else, which then throws NullReferenceException below.
        /// </summary>
        public static void SetLinkViewState(IProcessFlowLink processFlowLink, ICanvasLink canvasLink)
        {
            log.Debug("SetLinkViewState");
            Elvizo.ESD.ProcessFlows.Transitions.Transition transition = processFlowLink as Elvizo.ESD.ProcessFlows.Transitions.Transition;
            CanvasActivityLink link = canvasLink as CanvasActivityLink;

            ITransitionCondition condition = transition.Metadata.TransitionModel.Condition;
            link.ToolTip = condition.Label;
            // The triangle marks the otherwise transition, so it stands apart from links that
            // carry a real condition.
            link.ShowTriangle = (condition is OtherwiseTransitionCondition);
        }
    }
}
