/*
 * Saves each canvas link, except report links, as a canvasLink element holding the IDs of the
 * model ports at its two ends, looked up through the controller's model–view association. Loading
 * never reads those elements: CanDeserialize declines single elements and accepts the whole
 * document. The document-level Deserialize then rebuilds one canvas link for each channel in the
 * dataflow structure whose two ports both already have canvas ports. It marks each link's status
 * and records the link–channel association, so channels only get links when node deserialization
 * has already associated their ports.
 */
#region

using System.Xml;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Northwoods.Go;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.Version30
{
    public class CanvasLinkStrategyV30 : IVersion30ViewObjectStrategy
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (CanvasLinkStrategyV30));

        private const string LINK_ELEMENT_NAME = "canvasLink";
        private const string FROM_PORT_ID = "fromPortID";
        private const string TO_PORT_ID = "toPortID";
        #region IVersion30ViewObjectStrategy Members

        public bool CanSerialize(ICanvasObject canvasObject)
        {
            //don't include report links ... they'll get deserialized with the nodes
            return canvasObject is CanvasLink && !(canvasObject is CanvasReportLink);
        }

        /// <summary>
        /// Callers must pass an object for which CanSerialize returned true; the cast uses as, so
        /// any other object leaves canvasLink null and the port lookups below throw.
        /// </summary>
        public XmlElement Serialize(XmlDocument xmlDocument, ICanvasObject canvasObject, DataflowController controller)
        {
            log.Debug("Serialize");

            var canvasLink = canvasObject as CanvasLink;

            XmlElement linkElement = xmlDocument.CreateElement(LINK_ELEMENT_NAME);

            var wireObject = controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink);

            var fromPort = controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink.FromCanvasPort) as
                IDataflowPort;
            // Each port attribute is written only when the canvas port maps to an IDataflowPort,
            // so the element can carry two, one or no attributes.
            if (fromPort != null)
            {
                XmlAttribute fromPortIDAttribute = xmlDocument.CreateAttribute(FROM_PORT_ID);
                fromPortIDAttribute.Value = fromPort.ID;
                linkElement.Attributes.Append(fromPortIDAttribute);
            }

            var toPort = controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink.ToCanvasPort) as
                IDataflowPort;
            if (toPort != null)
            {
                XmlAttribute toPortIDAttribute = xmlDocument.CreateAttribute(TO_PORT_ID);
                toPortIDAttribute.Value = toPort.ID;
                linkElement.Attributes.Append(toPortIDAttribute);
            }

            return linkElement;
        }

        /// <summary>
        /// Always accepting the document and declining single elements routes link loading through
        /// the model-driven Deserialize below instead of through canvasLink elements.
        /// </summary>
        public bool CanDeserialize(XmlDocument doc)
        {
            return true;
        }

        public bool CanDeserialize(XmlElement xmlElement)
        {
            return false;
        }

        /// <summary>
        /// The XML document is not read; links are derived entirely from the channels of
        /// controller.Dataflow.Structure.
        /// </summary>
        public void Deserialize(XmlDocument doc, DataflowController controller)
        {
            log.Debug("Deserialize");

            foreach (IDataflowChannel dataflowChannel in controller.Dataflow.Structure.Channels)
            {
                IDataflowPort fromPort = dataflowChannel.FromPort;
                IDataflowPort toPort = dataflowChannel.ToPort;

                // A channel missing either end port gets no canvas link.
                if (fromPort != null && toPort != null)
                {
                    ICanvasPort outPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(fromPort) as ICanvasPort;
                    ICanvasPort inPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(toPort) as ICanvasPort;

                    // Both ends must already be associated with canvas ports; otherwise the
                    // channel is skipped and no association is added.
                    if (outPort != null && inPort != null)
                    {
                        ICanvasLink link = controller.Canvas.CreateLink(outPort, inPort);

                        if (link is CanvasLink && dataflowChannel is Channel)
                        {
                            var clink = link as CanvasLink;
                            var channel = dataflowChannel as Channel;
                            // Each flag is true when its collection is non-empty, e.g. a channel
                            // with two field renames and nothing else gives SetLinkStatus(true,
                            // false, false).
                            var typeChanges = channel.HasTypeMismatched().Count > 0;
                            var typeRenames = channel.FieldTypeChanges.Count > 0;
                            var renames = channel.FieldRenames.Count > 0;
                            clink.SetLinkStatus(renames, typeRenames, typeChanges);
                        }

                        // The association is recorded for every created link, even when the link
                        // or channel is not of the concrete type needed for the status flags.
                        controller.ModelViewAssociation.AddAssociation(link, dataflowChannel);
                    }
                }
            }
        }

        /// <summary>
        /// Never reached through the usual CanDeserialize checks, because
        /// CanDeserialize(XmlElement) always returns false.
        /// </summary>
        public void Deserialize(XmlElement xmlElement, DataflowController controller)
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
