/*
 * Writes each non-report canvas node as a canvasNode element with the model node's ID and a
 * location child holding x and y as invariant-culture numbers. It reads such an element back by
 * finding the node ID in the dataflow structure and building a canvas node from a spec chosen by
 * the node's kind. The new node is associated with the model node, added to the canvas, and then
 * moved to the stored location. Only element-level loading is supported. The virtual members and
 * protected AddCanvasNode let ReportNodeStrategyV30 swap in report lookup and building while
 * reusing the add-and-position step.
 */
#region

using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;
using Northwoods.Go;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.Version30
{
    public class CanvasNodeStrategyV30 : IVersion30ViewObjectStrategy
    {
        #region Instance Data

        private static readonly ILog Log = LogManager.GetLogger(typeof (CanvasNodeStrategyV30));

        /// <summary>
        /// Set once by the constructor and never null; it is private, so subclasses keep their own
        /// builder reference.
        /// </summary>
        private readonly CanvasObjectBuilder Builder;

        #endregion

        #region IVersion30ViewObjectStrategy Members

        #region Constructors

        public CanvasNodeStrategyV30(CanvasObjectBuilder canvasObjectBuilder)
        {
            if (canvasObjectBuilder == null)
            {
                throw new ArgumentNullException("canvasObjectBuilder");
            }

            Builder = canvasObjectBuilder;
        }

        #endregion

        #endregion

        #region IVersion30ViewObjectStrategy Members

        /// <summary>
        /// Report nodes are excluded here and handled by ReportNodeStrategyV30, which overrides
        /// this test.
        /// </summary>
        public virtual bool CanSerialize(ICanvasObject canvasObject)
        {
            return canvasObject is CanvasNode && !(canvasObject is CanvasReportNode);
        }

        /// <summary>
        /// The written ID is the model node's, not the canvas object's. A missing association, or
        /// one to an object that is not an IDataflowIDObject, throws InvalidOperationException
        /// instead of writing an element without an ID.
        /// </summary>
        public virtual XmlElement Serialize(XmlDocument xmlDocument, ICanvasObject canvasObject, DataflowController controller)
        {
            Log.Debug("Serialize");

            CanvasNode canvasNode = canvasObject as CanvasNode;
            IDataflowIDObject node = controller.ModelViewAssociation.GetAssociatedModelObject(canvasObject) as 
                                                                                                IDataflowIDObject;
            if (node == null)
            {
                throw new InvalidOperationException("Expected IDataflowIDObject but got something else!");
            }

            XmlElement canvasNodeElement = xmlDocument.CreateElement("canvasNode");
            XmlAttribute idAttribute = xmlDocument.CreateAttribute("id");
            idAttribute.Value = node.ID;
            canvasNodeElement.Attributes.Append(idAttribute);

            XmlElement locationElement = CreateLocationElement(canvasNode.Location, xmlDocument);
            canvasNodeElement.AppendChild(locationElement);
            return canvasNodeElement;
        }

        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator in every locale, e.g. 12.5 is
        /// written "12.5", never "12,5". This matches the invariant float.Parse in
        /// SetCanvasNodeLocation, so positions round-trip.
        /// </summary>
        private XmlElement CreateLocationElement(PointF location, XmlDocument xmlDocument)
        {
            XmlElement canvasNodeLocationElement = xmlDocument.CreateElement("location");

            XmlAttribute locationXAttribute = xmlDocument.CreateAttribute("x");
            locationXAttribute.Value = location.X.ToString(CultureInfo.InvariantCulture);
            canvasNodeLocationElement.Attributes.Append(locationXAttribute);

            XmlAttribute locationYAttribute = xmlDocument.CreateAttribute("y");
            locationYAttribute.Value = location.Y.ToString(CultureInfo.InvariantCulture);
            canvasNodeLocationElement.Attributes.Append(locationYAttribute);
            return canvasNodeLocationElement;
        }

        public bool CanDeserialize(XmlDocument doc)
        {
            return false;
        }

        /// <summary>
        /// Matches on element name only, so any canvasNode element is accepted whatever attributes
        /// it carries.
        /// </summary>
        public virtual bool CanDeserialize(XmlElement xmlElement)
        {
            return xmlElement.Name == "canvasNode";
        }

        public void Deserialize(XmlDocument doc, DataflowController controller)
        {
            throw new NotImplementedException();
        }

        public virtual void Deserialize(XmlElement xmlElement, DataflowController controller)
        {
            Log.Debug("Deserialize");

            // An element without an id attribute makes GetNamedItem return null, and reading Value
            // then throws NullReferenceException.
            string idattr = xmlElement.Attributes.GetNamedItem("id").Value;
            AbstractDataflowNode dataflowNode = controller.Dataflow.Structure.FindNodeByID(idattr) as
                AbstractDataflowNode;

            // IDs not found in the structure, or found on nodes that are not AbstractDataflowNode,
            // are skipped without creating anything.
            if (dataflowNode != null)
            {
                CreateCanvasNode(xmlElement, controller, dataflowNode);
            }
        }

        private void CreateCanvasNode(XmlElement xmlElement, DataflowController controller,
                                      AbstractDataflowNode dataflowNode)
        {
            // The association is recorded before the node is added to the canvas, so it already
            // exists when AddCanvasNode runs.
            CanvasNode canvasNode = CreateNode(dataflowNode, controller.Canvas);

            if (canvasNode != null)
            {
                controller.ModelViewAssociation.AddAssociation((ICanvasNode) canvasNode, dataflowNode);
                AddCanvasNode(xmlElement, controller, canvasNode);
            }
        }

        /// <summary>
        /// Position is applied after Canvas.Add, so the stored location is the node's final
        /// location.
        /// </summary>
        protected void AddCanvasNode(XmlElement xmlElement, DataflowController controller, CanvasNode canvasNode)
        {
            controller.Canvas.Add(canvasNode);
            SetCanvasNodeAttributes(canvasNode, xmlElement);
        }

        /// <summary>
        /// Stage builds from a StageSpec named by its descriptor, Input from BuiltInSpec(true),
        /// Output from BuiltInSpec(false). Any other node kind returns null and the element is
        /// skipped.
        /// </summary>
        private CanvasNode CreateNode(AbstractDataflowNode dataflowNode, ICanvasFactory canvas)
        {
            CanvasNode canvasNode = null;

            if (dataflowNode is Stage)
            {
                var stage = dataflowNode as Stage;
                canvasNode = Builder.BuildCanvasNode(new StageSpec(stage.DescriptorName), stage, canvas);
            }
            else if (dataflowNode is Input)
            {
                canvasNode = Builder.BuildCanvasNode(new BuiltInSpec(true), canvas);
            }
            else if (dataflowNode is Output)
            {
                canvasNode = Builder.BuildCanvasNode(new BuiltInSpec(false), canvas);
            }
            if (canvasNode != null)
            {
                canvasNode.Text = dataflowNode.Name;
                canvasNode.Painter = dataflowNode.StagePainter;
                canvasNode.SetImage();
            }
            return canvasNode;
        }

        private void SetCanvasNodeAttributes(CanvasNode canvasNode, XmlElement xmlElement)
        {
            // SelectSingleNode("location") finds only a direct child named location; without one
            // the node keeps the position the builder gave it.
            XmlElement locationElement = xmlElement.SelectSingleNode("location") as XmlElement;

            if (locationElement != null)
            {
                SetCanvasNodeLocation(canvasNode, locationElement);
            }
        }

        private void SetCanvasNodeLocation(CanvasNode canvasNode, XmlElement locationElement)
        {
            XmlAttribute locationXAttribute = locationElement.Attributes.GetNamedItem("x") as XmlAttribute;
            XmlAttribute locationYAttribute = locationElement.Attributes.GetNamedItem("y") as XmlAttribute;

            // Both coordinates must be present to move the node. A value float.Parse cannot read
            // throws FormatException.
            if (locationXAttribute != null && locationYAttribute != null)
            {
                float locationX = float.Parse(locationXAttribute.Value, CultureInfo.InvariantCulture);
                float locationY = float.Parse(locationYAttribute.Value, CultureInfo.InvariantCulture);
                canvasNode.Location = new PointF(locationX, locationY);
            }
        }

        #endregion
    }
}
