using System;
using System.Xml;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.DragDrop;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats.Version30
{
	/// <summary>
	/// View data format of version 3.0.
	/// </summary>
	public class ViewDataVersion30 : IViewDataFormat
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ViewDataVersion30));
		
		private const string VERSION = "3.0";
		private const string VERSION_ATTRIBUTE = "version";
		
		/// <summary>
		/// Order matters: during Deserialize each strategy handles every child node before the next
		/// strategy runs, so this order is the order objects are restored. Serialize also groups
		/// the output by strategy.
		/// </summary>
		private IVersion30ViewObjectStrategy[] viewObjectStrategies;

		public IVersion30ViewObjectStrategy[] ViewObjectStrategies
		{
			get { return viewObjectStrategies; }
			set { viewObjectStrategies = value; }
		}
		
		private XmlElement FindViewDataNode (XmlDocument xmlDocument)
		{
			// Only a root element named viewData counts. Any other root gives null.
			return xmlDocument.SelectSingleNode("/viewData") as XmlElement;
		}	
		
		#region IViewDataFormat interface implementation

		/// <summary>
		/// Determines if the given xml document contains viewdata of version 3.0
		/// </summary>
		/// <param name="viewData">The xml document containing the view data.</param>
		/// <returns>Returns true if we deserialize the view data otherwise false.</returns>
		public bool CanDeserialize (XmlDocument viewData)
		{
			// False for a null document, a missing root, a missing version attribute, or any
			// version other than exactly "3.0".
			bool result = false;

			if (viewData == null)
			{
				return false;
			}
			
			XmlNode viewDataNode = FindViewDataNode(viewData);
			if (viewDataNode != null)
			{
				XmlAttribute viewDataVersionAttribute = viewDataNode.Attributes.GetNamedItem(VERSION_ATTRIBUTE) as XmlAttribute;
				if (viewDataVersionAttribute != null)
				{
					result = (viewDataVersionAttribute.Value == VERSION);
				}
			}
			
			return result;
		}

		/// <summary>
		/// Deserializes your view data document to controller.
		/// </summary>
		/// <param name="viewData">View data document</param>
		public void Deserialize (XmlDocument viewData, ProcessFlowController controller)
        {
            // clear the diagram
            controller.Canvas.Clear();

            // clear the model view association
            controller.ModelViewAssociation.Clear();

			// The canvas is already cleared at this point. If there is no viewData root, only the
			// whole-document strategy calls below run.
			XmlElement viewDataNode = FindViewDataNode(viewData);

			// Each strategy first gets the whole document, then each element child of viewData.
			// One strategy can therefore act on a document at both levels.
			foreach (IVersion30ViewObjectStrategy viewObjectStrategy in viewObjectStrategies)
			{
                // deserialize of subdata document
				if (viewObjectStrategy.CanDeserialize(viewData))
				{
					viewObjectStrategy.Deserialize (viewData, controller);
				}
				
				if (viewDataNode != null)
				{
					foreach (XmlNode node in viewDataNode.ChildNodes)
					{	
						if (node is XmlElement)
						{
							XmlElement viewObjectNode = node as XmlElement;

							// A failing view object is logged and skipped, so one bad node does
							// not stop the rest of the restore. The whole-document call above has
							// no such guard.
							try
							{
								if (viewObjectStrategy.CanDeserialize(viewObjectNode))
								{
									viewObjectStrategy.Deserialize (viewObjectNode, controller);
								}
							}
							catch (Exception e)
							{
								log.Error(string.Format("Error during view object deserialization: {0}", e));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Serialize canvas object's of the view to an view data document.
		/// </summary>
		/// <returns>The view data document.</returns>
		public XmlDocument Serialize (ProcessFlowController controller)
		{
			XmlDocument result = new XmlDocument();
			
			// The declaration is appended before the root, so the document is a declaration
			// followed by a single viewData root.
			XmlElement viewDataNode = CreateBasicViewDataNode(result);

			if (viewObjectStrategies != null)
			{
				// iterate over all view object strategies
				foreach (IVersion30ViewObjectStrategy viewObjectStrategy in viewObjectStrategies)
				{
					// An object accepted by several strategies is written once per strategy.
					foreach (ICanvasObject obj in controller.Canvas.CanvasObjects)
					{
						try
						{
							if (viewObjectStrategy.CanSerialize(obj))
							{
								XmlElement viewObjectElement = viewObjectStrategy.Serialize(result, obj, controller);
								viewDataNode.AppendChild(viewObjectElement);
							}
						}
						catch (Exception e)
						{
							// A failing object is logged and left out, and the remaining objects
							// are still saved.
							log.Error(string.Format("Error during view object serialization: {0}", e));
						}
					}
					
				}
			}
			return result;
		}

		/// <summary>
		/// Adds the xml declaration and the versioned viewData root element to the given
		/// document. Used for both regular and empty view data documents.
		/// </summary>
		private static XmlElement CreateBasicViewDataNode(XmlDocument xmlDoc)
		{
			XmlNode declarationNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
			xmlDoc.AppendChild(declarationNode);
			XmlElement viewDataElement = xmlDoc.CreateElement("viewData");
			XmlAttribute viewDataVersionAttribute = xmlDoc.CreateAttribute(VERSION_ATTRIBUTE);
			viewDataVersionAttribute.Value = VERSION;
			viewDataElement.Attributes.Append(viewDataVersionAttribute);
			xmlDoc.AppendChild(viewDataElement);
			
			return viewDataElement;
		}
		
		/// <summary>
		/// Serialize to an empty view data document.
		/// </summary>
		/// <returns>The empty view data document.</returns>
		public XmlDocument SerializeEmpty()
		{
			// This carries the same versioned root, so CanDeserialize accepts an empty document.
			XmlDocument result = new XmlDocument();
			CreateBasicViewDataNode(result);
			
			return result;
		}

		#endregion
	}
}
