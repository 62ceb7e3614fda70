namespace Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats.Version30
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Xml;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
    using Elvizo.ESD.Controls.Canvas;
    using Elvizo.ESD.Controls.Canvas.Objects;
    using Elvizo.ESD.ProcessFlows;
    using Elvizo.ESD.ProcessFlows.Activities;
    using log4net;
    using Northwoods.Go;
    using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;

    /// <summary>
    /// Handles serialization of nodes on the canvas.
    /// </summary>
    public class CanvasNodeStrategyV30 : IVersion30ViewObjectStrategy
    {
        /// <summary>
        /// Log used for notification of errors
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(CanvasNodeStrategyV30));

        /// <summary>
        /// The canvas object builder
        /// </summary>
        private readonly CanvasObjectBuilder Builder;

        /// <summary>
        /// Initializes a new instance of the CanvasNodeStrategyV30 class
        /// </summary>
        /// <param name="canvasObjectBuilder">The builder</param>
        public CanvasNodeStrategyV30(CanvasObjectBuilder canvasObjectBuilder)
        {
            if (canvasObjectBuilder == null)
            {
                throw new ArgumentNullException("canvasObjectBuilder");
            }

            Builder = canvasObjectBuilder;
        }

        /// <summary>
        /// Determines if this strategy can read the given xml document.
        /// </summary>
        /// <param name="doc">The xml document.</param>
        /// <returns>true yes, otherwise false</returns>
        public bool CanDeserialize(XmlDocument doc)
        {
            // Nodes are read element by element through CanDeserialize(XmlElement), never at
            // document level.
            return false;
        }

        /// <summary>
        /// Determines if this strategy can handle the given canvas object.
        /// </summary>
        /// <param name="canvasObject">The object on the canvas to handle.</param>
        /// <returns>True yes, otherwise false</returns>
        public bool CanSerialize(ICanvasObject canvasObject)
        {
            return canvasObject is CanvasNode;
        }

        /// <summary>
        /// Deserializes the given XML document with this strategy.
        /// </summary>
        /// <param name="doc">the document</param>
        /// <param name="controller">ProcessFlowController</param>
        public void Deserialize(XmlDocument doc, ProcessFlowController controller)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Perform serialization of the given canvas object.
        /// </summary>
        /// <param name="xmlDocument">The XML document where the XML element will be created.</param>
        /// <param name="canvasObject">The canvas object to serialize</param>
        /// <param name="controller">The controller of the process flow that is being serialized</param>
        /// <returns>The XML element that serializes the state of the object</returns>
        public XmlElement Serialize(XmlDocument xmlDocument, ICanvasObject canvasObject, ProcessFlowController controller)
        {
            Log.Debug("Serialize");

            CanvasNode canvasNode = (canvasObject as CanvasNode);

            IProcessFlowObject processFlowObject = controller.ModelViewAssociation.GetAssociatedModelObject(canvasObject) as IProcessFlowObject;

            if (processFlowObject == null)
            {
                // Fails loudly, because a node without a model object could not be written with an
                // ID and would be lost on reload.
                throw new InvalidOperationException("Expected IProcessFlowObject but got something else!");
            }

            XmlElement xmlElement = xmlDocument.CreateElement("canvasNode");

            XmlAttribute idAttribute = xmlDocument.CreateAttribute("id");
            idAttribute.Value = processFlowObject.ID;
            xmlElement.Attributes.Append(idAttribute);

            XmlElement locationElement = CreateLocationElement(canvasNode.Location, xmlDocument);
            xmlElement.AppendChild(locationElement);

            return xmlElement;
        }

        /// <summary>
        /// Creates the location element.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="xmlDocument">The XML document to create the element in.</param>
        /// <returns>A location element.</returns>
        private static XmlElement CreateLocationElement(PointF location, XmlDocument xmlDocument)
        {
            XmlElement locationElement = xmlDocument.CreateElement("location");

            XmlAttribute xAttribute = xmlDocument.CreateAttribute("x");
            // Invariant culture keeps the decimal point fixed, for example "12.5" rather than
            // "12,5", so layouts read back on any machine; parsing below uses the same culture.
            xAttribute.Value = location.X.ToString(CultureInfo.InvariantCulture);
            locationElement.Attributes.Append(xAttribute);

            XmlAttribute yAttribute = xmlDocument.CreateAttribute("y");
            yAttribute.Value = location.Y.ToString(CultureInfo.InvariantCulture);
            locationElement.Attributes.Append(yAttribute);

            return locationElement;
        }

        /// <summary>
        /// Determines if this strategy can load this xml element.
        /// </summary>
        /// <param name="xmlElement">The element.</param>
        /// <returns>True if it can, otherwise false.</returns>
        public bool CanDeserialize(XmlElement xmlElement)
        {
            return xmlElement.Name == "canvasNode";
        }

        /// <summary>
        /// Loads the state from the xml element
        /// </summary>
        /// <param name="xmlElement">The xml element</param>
        /// <param name="controller">The controller of the process flow the node is in.</param>
        public void Deserialize(XmlElement xmlElement, ProcessFlowController controller)
        {
            // A canvasNode element without an id attribute throws a NullReferenceException here.
            string id = xmlElement.Attributes.GetNamedItem("id").Value;

            IProcessFlowNode node = controller.ProcessFlow.Structure.FindByID(id) as IProcessFlowNode;

            // Elements whose ID no longer matches a node in the flow are skipped, so stale layout
            // entries are ignored.
            if (node != null)
            {
                CanvasNode canvasNode = CreateNode(node, controller.Canvas);


                if (canvasNode != null)
                {
                    // The association must exist before links are rebuilt, because the link pass
                    // looks up canvas nodes through it.
                    controller.ModelViewAssociation.AddAssociation(canvasNode, node);
                    controller.Canvas.Add(canvasNode);

                    // The position is applied after the node is added; a missing location leaves
                    // the node wherever the builder placed it.
                    SetCanvasNodeAttributes(canvasNode, xmlElement);
                }
            }
        }

        /// <summary>
        /// Creates the canvas node from the node and adds it to the canvas.
        /// </summary>
        /// <param name="processFlowNode">The node.</param>
        /// <param name="canvas">The canvas factory used to create the canvas node.</param>
        /// <returns>The created canvas node.</returns>
        private CanvasNode CreateNode(IProcessFlowNode processFlowNode, ICanvasFactory canvas)
        {
            CanvasNode canvasNode = null;

            // Only activities get a canvas node; other node types return null and are not added.
            if (processFlowNode is Activity)
            {
                // Build a source node for the canvas
                Activity activity = processFlowNode as Activity;

                // The port counts come from the model's current transitions, so the ports line up
                // with the indexes the link pass computes.
                ActivitySpec spec = new ActivitySpec(activity.Metadata.ActivityInfo.Name, processFlowNode.InputTransitions.Count, processFlowNode.OutputTransitions.Count, processFlowNode.JoinType, processFlowNode.SplitType);

                canvasNode = Builder.BuildCanvasNode(spec, canvas);

                if (canvasNode != null)
                {
                    canvasNode.Text = activity.Metadata.Label;
                    canvasNode.Painter = activity.ActivityPainter;
                    canvasNode.SetImage();
                }
            }

            return canvasNode;
        }

        /// <summary>
        /// Sets the CanvasNode attributes.
        /// </summary>
        /// <param name="canvasNode">The canvasnode.</param>
        /// <param name="xmlElement">The element to read the attributes from.</param>
        private static void SetCanvasNodeAttributes(CanvasNode canvasNode, XmlElement xmlElement)
        {
            XmlElement location = xmlElement.SelectSingleNode("location") as XmlElement;

            if (location != null)
            {
                SetCanvasNodeLocation(canvasNode, location);
            }
        }

        /// <summary>
        /// Sets the location of the node
        /// </summary>
        /// <param name="canvasNode">The node to set the location of</param>
        /// <param name="locationElement">The external state of the position</param>
        private static void SetCanvasNodeLocation(CanvasNode canvasNode, XmlElement locationElement)
        {
            XmlAttribute xAttrib = locationElement.Attributes.GetNamedItem("x") as XmlAttribute;

            // The location changes only when both x and y are present; a single coordinate is
            // ignored. A value that is not a number throws a FormatException.
            if (xAttrib != null)
            {
                float x = float.Parse(xAttrib.Value, CultureInfo.InvariantCulture);

                XmlAttribute yAttrib = locationElement.Attributes.GetNamedItem("y") as XmlAttribute;

                if (yAttrib != null)
                {
                    float y = float.Parse(yAttrib.Value, CultureInfo.InvariantCulture);

                    canvasNode.Location = new PointF(x, y);
                }
            }
        }
    }
}
