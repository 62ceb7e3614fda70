/*
 * Saves a subgraph stage as a canvasSubGraph element with the stage's ID and location. When the
 * stage has a child dataflow, the element also holds one childCanvasNode per child Stage and one
 * childCanvasLink per child channel. Loading finds the stage by ID, builds the subgraph canvas
 * node, associates it, adds it to the canvas and restores its position. Child nodes are then built
 * from the childCanvasNode elements, and child links last, from the child dataflow's channels
 * rather than from the childCanvasLink elements. Links must come after the nodes because they find
 * canvas ports through associations the node step records.
 */
#region

using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Views;
using Northwoods.Go;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.Version30
{
    public class CanvasSubGraphStrategyV30 : IVersion30ViewObjectStrategy
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof (CanvasSubGraphStrategyV30));

        /// <summary>
        /// These element and attribute names are shared by the write and read paths; a name changed
        /// on one side alone stops matching existing XML.
        /// </summary>
        private const string subGraphElementName = "canvasSubGraph";

        private const string childNodeElementName = "childCanvasNode";

        private const string childLinkElementName = "childCanvasLink";

        private const string IDName = "id";

        private const string locationElementName = "location";

        private const string locationXName = "x";

        private const string locationYName = "y";

        private const string fromPortIDName = "fromPortID";

        private const string toPortIDName = "toPortID";

        /// <summary>
        /// Set once by the constructor and never null; used for both the subgraph node and its
        /// child nodes.
        /// </summary>
        private readonly CanvasObjectBuilder builder;

        #endregion

        #region Constructors

        public CanvasSubGraphStrategyV30(CanvasObjectBuilder canvasObjectBuilder)
        {
            if (canvasObjectBuilder == null)
            {
                throw new ArgumentNullException("canvasObjectBuilder");
            }

            builder = canvasObjectBuilder;
        }

        #endregion

        #region IVersion30ViewObjectStrategy Members

        /// <summary>
        /// Every CanvasSubGraph is accepted, with no report-style exclusion.
        /// </summary>
        public bool CanSerialize(ICanvasObject canvasObject)
        {
            return canvasObject is CanvasSubGraph;
        }

        public XmlElement Serialize(XmlDocument xmlDocument, ICanvasObject canvasObject, DataflowController controller)
        {
            log.Debug("Serialize");

            CanvasSubGraph canvasNode = canvasObject as CanvasSubGraph;
            // The associated model object must be a Stage, because the child dataflow is read from
            // it; anything else throws.
            Stage dataflowNode = controller.ModelViewAssociation.GetAssociatedModelObject(canvasObject) as Stage;
            if (dataflowNode == null)
            {
                throw new InvalidOperationException(Resources.IDataflowIDObjectException);
            }

            XmlElement canvasNodeElement = xmlDocument.CreateElement(subGraphElementName);
            XmlAttribute idAttribute = xmlDocument.CreateAttribute(IDName);
            idAttribute.Value = dataflowNode.ID;
            canvasNodeElement.Attributes.Append(idAttribute);
            XmlElement locationElement = SerializeLocation(canvasNode.Location, xmlDocument);
            canvasNodeElement.AppendChild(locationElement);

            // A stage without a child dataflow is written with only its ID and location.
            if (dataflowNode.ChildDataflow != null)
            {
                foreach (IDataflowNode dataflowNodeChild in dataflowNode.ChildDataflow.Structure.Nodes)
                {
                    // Only Stage children are written, matching the child CreateNode, which builds
                    // nothing for other kinds.
                    if (dataflowNodeChild is Stage)
                    {
                        canvasNodeElement.AppendChild(SerializeChildNode(xmlDocument, dataflowNodeChild, controller));
                    }
                }

                // Every channel gets an element, even one with no canvas link; SerializeChildLink
                // then returns it empty.
                foreach (IDataflowChannel channel in dataflowNode.ChildDataflow.Structure.Channels)
                {
                    canvasNodeElement.AppendChild(SerializeChildLink(xmlDocument, channel, controller));
                }
            }

            return canvasNodeElement;
        }

        public bool CanDeserialize(XmlDocument doc)
        {
            return false;
        }

        public bool CanDeserialize(XmlElement xmlElement)
        {
            return xmlElement.Name == subGraphElementName;
        }

        public void Deserialize(XmlDocument doc, DataflowController controller)
        {
            throw new NotImplementedException();
        }

        public void Deserialize(XmlElement xmlElement, DataflowController controller)
        {
            log.Debug("Deserialize");
            // A missing id attribute throws NullReferenceException on Value, as in the node
            // strategy.
            string idattr = xmlElement.Attributes.GetNamedItem(IDName).Value;

            CanvasSubGraph canvasNode = null;
            AbstractDataflowNode dataflowNode = controller.Dataflow.Structure.FindNodeByID(idattr) as
                AbstractDataflowNode;

            if (dataflowNode != null)
            {
                canvasNode = CreateSubGraphNode(dataflowNode, controller.Canvas);
                if (canvasNode != null)
                {
                    log.Debug(string.Format("CanvasSubGraph name {0}", canvasNode.Text));
                    controller.ModelViewAssociation.AddAssociation(canvasNode, dataflowNode);
                }
            }


            // canvasNode is non-null only when CreateSubGraphNode built it, and that happens only
            // for a Stage. So dataflowNode as Stage below is never null here.
            if (canvasNode != null)
            {
                controller.Canvas.Add(canvasNode);
                DeserializeLocation(canvasNode, xmlElement);

                // Child nodes are built first so that DeserializeChildLink can resolve their ports
                // through the association.
                DeserializeChildNode(dataflowNode as Stage, canvasNode, xmlElement, controller);
                DeserializeChildLink(dataflowNode as Stage, canvasNode, controller);
            }
        }

        private XmlElement SerializeLocation(PointF location, XmlDocument xmlDocument)
        {
            XmlElement canvasNodeLocationElement = xmlDocument.CreateElement(locationElementName);

            XmlAttribute locationXAttribute = xmlDocument.CreateAttribute(locationXName);
            locationXAttribute.Value = location.X.ToString(CultureInfo.InvariantCulture);
            canvasNodeLocationElement.Attributes.Append(locationXAttribute);

            XmlAttribute locationYAttribute = xmlDocument.CreateAttribute(locationYName);
            locationYAttribute.Value = location.Y.ToString(CultureInfo.InvariantCulture);
            canvasNodeLocationElement.Attributes.Append(locationYAttribute);
            return canvasNodeLocationElement;
        }


        /// <summary>
        /// The location child is written only when the child node has an associated CanvasNode;
        /// otherwise the element holds just the ID.
        /// </summary>
        private XmlElement SerializeChildNode(XmlDocument xmlDocument, IDataflowNode childNode, IFlowController controller)
        {
            XmlElement canvasNodeElement = xmlDocument.CreateElement(childNodeElementName);
            XmlAttribute idAttribute = xmlDocument.CreateAttribute(IDName);
            idAttribute.Value = childNode.ID;
            canvasNodeElement.Attributes.Append(idAttribute);

            var canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(childNode) as CanvasNode;
            if (canvasNode != null)
            {
                XmlElement locationElement = SerializeLocation(canvasNode.Location, xmlDocument);
                canvasNodeElement.AppendChild(locationElement);
            }

            return canvasNodeElement;
        }

        private XmlElement SerializeChildLink(XmlDocument xmlDocument, IDataflowChannel childChannel,
                                              IFlowController controller)
        {
            // A channel without an associated CanvasLink is written without port attributes.
            var canvasLink = controller.ModelViewAssociation.GetAssociatedCanvasObject(childChannel) as CanvasLink;

            XmlElement linkElement = xmlDocument.CreateElement(childLinkElementName);
            if (canvasLink == null)
            {
                return linkElement;
            }

            // Port IDs come from the model ports behind the link's canvas ports. An end without a
            // model port leaves that attribute off.
            IDataflowPort fromPort = controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink.FromCanvasPort)
                as IDataflowPort;
            if (fromPort != null)
            {
                XmlAttribute fromPortIDAttribute = xmlDocument.CreateAttribute(fromPortIDName);
                fromPortIDAttribute.Value = fromPort.ID;
                linkElement.Attributes.Append(fromPortIDAttribute);
            }

            IDataflowPort toPort = controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink.ToCanvasPort) as
                IDataflowPort;

            XmlAttribute toPortIDAttribute = xmlDocument.CreateAttribute(toPortIDName);
            if (toPort != null)
            {
                toPortIDAttribute.Value = toPort.ID;
                linkElement.Attributes.Append(toPortIDAttribute);
            }

            return linkElement;
        }

        /// <summary>
        /// Takes GoObject so that the subgraph node and its child canvas nodes share one location
        /// reader. It uses the same invariant-culture parsing as SerializeLocation.
        /// </summary>
        private void DeserializeLocation(GoObject canvasNode, XmlNode xmlElement)
        {
            XmlElement locationElement = xmlElement.SelectSingleNode(locationElementName) as XmlElement;
            if (locationElement != null)
            {
                XmlAttribute locationXAttribute = locationElement.Attributes.GetNamedItem(locationXName) as XmlAttribute;
                XmlAttribute locationYAttribute = locationElement.Attributes.GetNamedItem(locationYName) as XmlAttribute;

                if (locationXAttribute != null && locationYAttribute != null)
                {
                    float locationX = float.Parse(locationXAttribute.Value, CultureInfo.InvariantCulture);
                    float locationY = float.Parse(locationYAttribute.Value, CultureInfo.InvariantCulture);
                    canvasNode.Location = new PointF(locationX, locationY);
                }
            }
        }

        private void DeserializeChildNode(Stage parentNode, CanvasSubGraph graphNode, XmlNode xmlElement,
                                          IFlowController controller)
        {
            // Only direct childCanvasNode children of the subgraph element are read.
            XmlNodeList childNodeElements = xmlElement.SelectNodes(childNodeElementName);

            if (childNodeElements == null)
            {
                return;
            }
            foreach (XmlElement childNode in childNodeElements)
            {
                string idattr = childNode.Attributes.GetNamedItem(IDName).Value;
                // IDs are looked up in the stage's child dataflow, not in the top-level structure.
                AbstractDataflowNode dataflowNode = parentNode.ChildDataflow.Structure.FindNodeByID(idattr) as
                    AbstractDataflowNode;

                if (dataflowNode != null)
                {
                    CanvasNode canvasNode = CreateNode(dataflowNode, controller.Canvas);
                    log.Debug(string.Format("CanvasNode name {0}", canvasNode.Text));

                    controller.ModelViewAssociation.AddAssociation(canvasNode, dataflowNode);
                    // The child canvas node is added to the subgraph, not to the canvas, and is
                    // positioned after it is added.
                    graphNode.Add(canvasNode);

                    DeserializeLocation(canvasNode, childNode);
                }
            }
        }

        /// <summary>
        /// Rebuilds links from the child dataflow's channels; the childCanvasLink elements are not
        /// read.
        /// </summary>
        private void DeserializeChildLink(Stage parentNode, CanvasSubGraph graphNode, IFlowController controller)
        {
            var association = controller.ModelViewAssociation;
            if (parentNode.ChildDataflow == null)
            {
                return;
            }
            var structure = parentNode.ChildDataflow.Structure;
            foreach (IDataflowChannel channel in structure.Channels)
            {
                // A channel with no from port is drawn from the parent stage's first input port,
                // and one with no to port to its first output port. These channels cross the
                // subgraph boundary. A parent with no ports of that kind makes the index throw.
                var fromPort = channel.FromPort ?? parentNode.InputPorts[0];
                var toPort = channel.ToPort ?? parentNode.OutputPorts[0];
                var parentFromPort = fromPort as DataflowSubGraphPort;
                // For a subgraph boundary port the key is the ID of its InternalChannel, otherwise
                // that of the port's own Channel. The channel found by this key is the one used
                // for status and association below.
                var fromKey = parentFromPort != null ? parentFromPort.InternalChannel.ID : fromPort.Channel.ID;
                var channelFrom = structure.FindChannelByID(fromKey);
                var parentToPort = toPort as DataflowSubGraphPort;
                var toKey = parentToPort != null ? parentToPort.InternalChannel.ID : toPort.Channel.ID;

                // Child ports resolve through associations that DeserializeChildNode has just
                // recorded.
                var outPort = association.GetAssociatedCanvasObject(fromPort) as ICanvasPort;
                var inPort = association.GetAssociatedCanvasObject(toPort) as ICanvasPort;

                // The link is created by the subgraph node, so it belongs to the subgraph rather
                // than to the top-level canvas.
                var link = graphNode.CreateLink(outPort, inPort);

                // Status flags come from channelFrom, not from the iterated channel. Each flag is
                // true when its collection is non-empty.
                if (link is CanvasLink && channelFrom is Channel)
                {
                    var clink = link as CanvasLink;
                    var channelf = channelFrom as Channel;
                    var typeChanges = channelf.HasTypeMismatched().Count > 0;
                    var typeRenames = channelf.FieldTypeChanges.Count > 0;
                    var renames = channelf.FieldRenames.Count > 0;
                    clink.SetLinkStatus(renames, typeRenames, typeChanges) ;
                }

                // The link is associated with channelFrom, the channel found by fromKey.
                association.AddAssociation(link, channelFrom);
            }
        }

        /// <summary>
        /// Only Stage nodes produce a subgraph node; any other input returns null, so Deserialize
        /// adds nothing.
        /// </summary>
        private CanvasSubGraph CreateSubGraphNode(IViewable dataflowNode, ICanvasFactory canvas)
        {
            CanvasSubGraph canvasNode = null;

            if (dataflowNode is Stage)
            {
                var stage = dataflowNode as Stage;
                canvasNode = builder.BuildSubGraphNode(new StageSpec(stage.DescriptorName), stage, canvas);
            }

            if (canvasNode != null)
            {
                canvasNode.Text = dataflowNode.Name;
            }
            return canvasNode;
        }

        /// <summary>
        /// Unlike the node strategy's CreateNode, this builds Stage children only, and also sets
        /// the painter and image.
        /// </summary>
        private CanvasNode CreateNode(AbstractDataflowNode dataflowNode, ICanvasFactory canvas)
        {
            CanvasNode canvasNode = null;

            if (dataflowNode is Stage)
            {
                var stage = dataflowNode as Stage;
                canvasNode = builder.BuildCanvasNode(new StageSpec(stage.DescriptorName), stage, canvas);
            }
            if (canvasNode != null)
            {
                canvasNode.Text = dataflowNode.Name;
                canvasNode.Painter = dataflowNode.StagePainter;
                canvasNode.SetImage();
            }
            return canvasNode;
        }

        #endregion
    }
}
