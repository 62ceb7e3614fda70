namespace Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats.Version30
{
    using System;
    using System.Xml;
    using Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Canvas;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
    using Elvizo.ESD.Controls.Canvas.Objects;
    using Elvizo.ESD.ProcessFlows;
    using Elvizo.ESD.ProcessFlows.Activities;
    using log4net;
    using Elvizo.ESD.Controls.Canvas;

    /// <summary>
    /// Handles serialization of links on the canvas.
    /// </summary>
    public class CanvasLinkStrategyV30 : IVersion30ViewObjectStrategy
    {
        /// <summary>
        /// Log used for notification of errors
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(CanvasLinkStrategyV30));

        /// <summary>
        /// Name of the element.
        /// </summary>
        private const string LinkElementName = "canvasLink";

        /// <summary>
        /// Name of the element.
        /// </summary>
        private const string FromActivityId = "fromActivityID";

        /// <summary>
        /// Name of the element.
        /// </summary>
        private const string ToActivityId = "toActivityID";

        /// <summary>
        /// Determines if the strategy can handle the given canvas object.
        /// </summary>
        /// <param name="canvasObject">The object on the canvas to handle.</param>
        /// <returns>True if yes, otherwise false.</returns>
        public bool CanSerialize(ICanvasObject canvasObject)
        {
            // Only links are written by this strategy; nodes go to the node strategy.
            return canvasObject is CanvasLink;
        }

        /// <summary>
        /// Perform serialization of the given canvas object.
        /// </summary>
        /// <param name="xmlDocument">The XML document where the XML element will be created.</param>
        /// <param name="canvasObject">The canvas object to serialize.</param>
        /// <param name="controller">The controller of the process flow that is being serialized.</param>
        /// <returns>The XML element that serializes the state of the object.</returns>
        public XmlElement Serialize(XmlDocument xmlDocument, ICanvasObject canvasObject, ProcessFlowController controller)
        {
            Log.Debug("Serialize");

            CanvasLink canvasLink = (canvasObject as CanvasLink);

            XmlElement xmlElement = xmlDocument.CreateElement(LinkElementName);

            // Only the two end activity IDs are stored; the link's route and ports are not
            // written.
            IProcessFlowLink processFlowLink = controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink) as IProcessFlowLink;

            IProcessFlowNode fromActivity = processFlowLink.FromActivity;
            IProcessFlowNode toActivity = processFlowLink.ToActivity;

            XmlAttribute fromActivityAttribute = xmlDocument.CreateAttribute(FromActivityId);
            fromActivityAttribute.Value = fromActivity.ID;

            xmlElement.Attributes.Append(fromActivityAttribute);

            XmlAttribute toActivityAttribute = xmlDocument.CreateAttribute(ToActivityId);

            toActivityAttribute.Value = toActivity.ID;

            xmlElement.Attributes.Append(toActivityAttribute);

            return xmlElement;
        }

        /// <summary>
        /// Determines if this strategy can read the given xml document.
        /// </summary>
        /// <param name="doc">The xml document.</param>
        /// <returns>true if can read strategy, otherwise false</returns>
        public bool CanDeserialize(XmlDocument doc)
        {
            // Accepts any document, null included, because links are rebuilt from the model's
            // transitions rather than from the XML.
            return true;
        }

        /// <summary>
        /// Determines if this strategy can load this xml element.
        /// </summary>
        /// <param name="xmlElement">The element.</param>
        /// <returns>True if it can, otherwise false.</returns>
        public bool CanDeserialize(XmlElement xmlElement)
        {
            // Link elements are never read back one by one; the document-level pass below rebuilds
            // all of them.
            return false;
        }

        /// <summary>
        /// Deserializes the given XML document with this strategy.
        /// </summary>
        /// <param name="doc">the document</param>
        /// <param name="controller">ProcessFlowController</param>
        public void Deserialize(XmlDocument doc, ProcessFlowController controller)
        {
            //Each transition or link needs two activities, we 
            //get this information out of the transistion or link
            //from the process flow
            foreach (var transition in controller.ProcessFlow.Structure.Transitions)
            {
                Activity fromActivity = transition.FromActivity;
                Activity toActivity = transition.ToActivity;

                // The port index is the transition's position in the source's output list. For
                // example, if the target is the third output, index 2 is used, matching the port
                // order built from those same counts.
                int outputIndex = GetOutputTransitionIndex(fromActivity, toActivity);

                CanvasNode fromCanvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(fromActivity) as CanvasNode;
                CanvasNode toCanvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(toActivity) as CanvasNode;

                // If either end has no canvas node (for example, its node element was missing),
                // that transition is skipped. This relies on nodes being created before this pass.
                if ((fromCanvasNode != null) && (toCanvasNode != null))
                {
                    ICanvasPort fromCanvasPort = fromCanvasNode.OutputCanvasPorts[outputIndex];

                    int inputIndex = GetInputTransitionIndex(fromActivity, toActivity);
                    ICanvasPort toCanvasPort = toCanvasNode.InputCanvasPorts[inputIndex];
                    // Create CanvasLink
                    ICanvasLink svgLink = controller.Canvas.CreateLink(fromCanvasPort, toCanvasPort);

                    // The association is recorded so that later serialization can find the
                    // transition behind this link.
                    controller.ModelViewAssociation.AddAssociation(svgLink, transition);

                    TransitionLinkHelper.SetLinkViewState(transition, svgLink);
                }
            }
        }

        /// <summary>
        /// Deserialize from the xml element.
        /// </summary>
        /// <param name="xmlElement">XmlElement</param>
        /// <param name="controller">ProcessFlowController</param>
        public void Deserialize(XmlElement xmlElement, ProcessFlowController controller)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the index of the transition where from is the fromNode and to is the
        /// toNode.
        /// </summary>
        /// <param name="fromNode">Node</param>
        /// <param name="toNode">Node</param>
        /// <returns>Int</returns>
        private static int GetOutputTransitionIndex(IProcessFlowNode fromNode, IProcessFlowNode toNode)
        {
            // Starts at -1 so the first match gives 0. If no transition matches, the result is the
            // last index, not -1, and an empty list gives -1.
            int result = -1;

            foreach (var outputTransition in fromNode.OutputTransitions)
            {
                result++;

                if (outputTransition.ToActivity == toNode)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the index of the transition where from is the fromNode and to is the
        /// toNode.
        /// </summary>
        /// <param name="fromNode">Node</param>
        /// <param name="toNode">Node</param>
        /// <returns>Int</returns>
        private static int GetInputTransitionIndex(IProcessFlowNode fromNode, IProcessFlowNode toNode)
        {
            // Same counting as the output index, over the target's input transitions. Only the
            // first transition from this source is found, so a duplicate link between the same two
            // activities reuses the same ports.
            int result = -1;

            foreach (var inputTransition in toNode.InputTransitions)
            {
                result++;

                if (inputTransition.FromActivity == fromNode)
                {
                    break;
                }
            }

            return result;
        }
    }
}
