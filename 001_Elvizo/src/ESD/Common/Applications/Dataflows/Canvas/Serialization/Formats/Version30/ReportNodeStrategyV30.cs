/*
 * Extends the canvas node strategy to report nodes and reuses its canvasNode element format, but
 * serializes only CanvasReportNode objects. On load the ID is looked up among the dataflow's
 * reports rather than its structure. A canvas node is built from a ReportSpec, associated with the
 * report, and added and positioned through the inherited AddCanvasNode. A link is then drawn into
 * each of the report's input ports from the port at the other end of its channel. Because report
 * links are created here, the link strategy skips CanvasReportLink.
 */
#region

using System;
using System.Xml;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Reports;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.Version30
{
    public class ReportNodeStrategyV30 : CanvasNodeStrategyV30
    {
        #region Constructors

        /// <summary>
        /// The base constructor already rejects null. This class repeats the check and keeps its
        /// own Builder because the base field is private.
        /// </summary>
        public ReportNodeStrategyV30(CanvasObjectBuilder canvasObjectBuilder) : base(canvasObjectBuilder)
        {
            if (canvasObjectBuilder == null)
            {
                throw new ArgumentNullException("canvasObjectBuilder");
            }

            Builder = canvasObjectBuilder;
        }

        #endregion

        #region Overrides

        public override bool CanSerialize(ICanvasObject canvasObject)
        {
            return canvasObject is CanvasReportNode;
        }

        /// <summary>
        /// Replaces the base lookup: IDs absent from Reports are skipped, and nothing is built from
        /// the dataflow structure.
        /// </summary>
        public override void Deserialize(XmlElement xmlElement, DataflowController controller)
        {
            string idattr = xmlElement.Attributes.GetNamedItem("id").Value;
            Report reportNode = controller.Dataflow.Reports.FindNodeByID(idattr);

            if (reportNode != null)
            {
                CreateReportNode(xmlElement, controller, reportNode);
                AddReportMapping(reportNode, controller);
            }
        }

        #endregion

        #region Instance Data

        private readonly CanvasObjectBuilder Builder;

        #endregion

        #region Instanced Methods

        private void CreateReportNode(XmlElement xmlElement, DataflowController controller, Report reportNode)
        {
            CanvasNode canvasNode = CreateNode(reportNode, controller.Canvas);

            if (canvasNode != null)
            {
                controller.ModelViewAssociation.AddAssociation((ICanvasNode) canvasNode, reportNode);
                AddCanvasNode(xmlElement, controller, canvasNode);
            }
        }

        /// <summary>
        /// Reports always go through the builder with a ReportSpec, and use ReportPainter instead
        /// of StagePainter.
        /// </summary>
        private CanvasNode CreateNode(Report reportNode, ICanvasFactory canvas)
        {
            CanvasNode canvasNode = Builder.BuildCanvasNode(new ReportSpec(reportNode.DescriptorName), reportNode,
                                                            canvas);

            if (canvasNode != null)
            {
                canvasNode.Text = reportNode.Name;
                canvasNode.Painter = reportNode.ReportPainter;
                canvasNode.SetImage();
            }

            return canvasNode;
        }

        /// <summary>
        /// Each input port is linked to its channel's FromPort, so the canvas port for that source
        /// must already be associated when this runs.
        /// </summary>
        private void AddReportMapping(Report reportNode, DataflowController controller)
        {
            IModelViewAssociation association = controller.ModelViewAssociation;

            foreach (IDataflowPort port in reportNode.InputPorts)
            {
                IDataflowChannel channel = port.Channel;
                IDataflowPort fromPort = channel.FromPort;
                ICanvasPort outPort = association.GetAssociatedCanvasObject(fromPort) as ICanvasPort;
                ICanvasPort inPort = association.GetAssociatedCanvasObject(port) as ICanvasPort;

                ICanvasLink link = controller.Canvas.CreateLink(outPort, inPort);

                // Each flag is true when the channel's collection is non-empty, as in the link
                // strategy.
                if (link is CanvasLink && channel is Channel)
                {
                    var clink = link as CanvasLink;
                    var cn = channel as Channel;
                    var typeChanges = cn.HasTypeMismatched().Count > 0;
                    var typeRenames = cn.FieldTypeChanges.Count > 0;
                    var renames = cn.FieldRenames.Count > 0;
                    clink.SetLinkStatus(renames, typeRenames, typeChanges);
                }

                controller.ModelViewAssociation.AddAssociation(link, channel);
            }
        }

        #endregion
    }
}
