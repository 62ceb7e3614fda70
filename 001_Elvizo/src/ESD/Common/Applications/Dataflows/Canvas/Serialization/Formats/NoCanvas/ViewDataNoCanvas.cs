/*
 * Serves as a view-data format for dataflows that carry no saved layout. It accepts a missing
 * document, or a root viewData element with no children. On deserializing, it ignores the XML and
 * has the CanvasGenerator rebuild the canvas from the dataflow model.
 */
using System;
using System.Xml;

using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.ClientInterfaces;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;

using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.NoCanvas {
	public class ViewDataNoCanvas : IViewDataFormat {
		private static readonly ILog log = LogManager.GetLogger(typeof(CanvasGenerator));

		private CanvasGenerator canvasGenerator;

		public ViewDataNoCanvas(CanvasGenerator canvasGenerator) {
			if(canvasGenerator == null) {
				throw new ArgumentNullException("canvasGenerator");
			}
			this.canvasGenerator = canvasGenerator;
		}

		#region IViewDataFormat Members

		private XmlElement FindViewDataNode(XmlDocument xmlDocument) {
			return xmlDocument.SelectSingleNode("/viewData") as XmlElement;
		}

		/// <summary>
		/// A null document counts as readable. A document also qualifies when its root element is
		/// viewData and that element has no children. Any other document is refused.
		/// </summary>
		public bool CanDeserialize(XmlDocument viewData) {
			bool result = false;

			// Can deserialize function has no way of knowing
			// we are the only IViewDataFormat registered with
			// the DataflowController
			if(viewData == null) {
				result = true;
			}
			else {
				XmlElement viewDataNode = FindViewDataNode(viewData);
				if(viewDataNode != null) {
					if(!viewDataNode.HasChildNodes) {
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The XML is not read; the canvas is rebuilt from the controller's dataflow.
		/// </summary>
		public void Deserialize(XmlDocument viewData, DataflowController controller) {
			canvasGenerator.GenerateCanvas(controller);
		}

		public XmlDocument Serialize(DataflowController controller) {
			// Not used
			return null;
		}

		public XmlDocument SerializeEmpty() {
			// Not used
			return null;
		}
		#endregion
	}
}
