using System;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Common.Applications.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.Version30
{
    /// <summary>
    /// Handles making view data in the version 3.0 markup
    /// </summary>
    public class ViewDataVersion30 : IViewDataFormat
    {
        #region Constructor
        /// <summary>
        /// ViewObjectStrategies starts out null and is set from outside. Serialize skips a null
        /// array, but Deserialize loops over it without a check and so needs it set first.
        /// </summary>
        public ViewDataVersion30()
        {
            this.ViewObjectStrategies = null;
        }
        #endregion

        #region Inversion of Control
        /// <summary>
        /// This is the strategies used in serialization and deserialization.
        /// </summary>
        public IVersion30ViewObjectStrategy[] ViewObjectStrategies { get; set; }
        #endregion

        /// <summary>
        /// There used to be one root node in the view data, but it is now obsolete since a single root node
        /// can not be deserialized empty.  However, we need to still find that root node in case we encounter
        /// an old dataflow with legacy view data, which has a root node that must be searched for.
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <returns></returns>
        private System.Xml.XmlElement FindViewDataNode(System.Xml.XmlDocument xmlDocument)
        {
            // The root must be the document element named viewData. A document with any other root
            // yields null here, so CanDeserialize reports false and the per-element pass in
            // Deserialize is skipped.
            System.Xml.XmlElement node = xmlDocument.SelectSingleNode("/viewData") as System.Xml.XmlElement;
            return node;
        }

        #region Deserialization
        /// <summary>
        /// Determines if viewdata is in the version 3.0 viewdata markup
        /// </summary>
        /// <param name="viewdata"></param>
        /// <returns></returns>
        public bool CanDeserialize(System.Xml.XmlDocument viewData)
        {
            // A missing root, a missing version attribute or any version other than exactly "3.0"
            // all give false. The text match is exact, so "3" or "3.00" are rejected.
            bool canDeserialize = false;
            if (viewData == null)
            {
                return false;
            }

            System.Xml.XmlElement viewDataNode = this.FindViewDataNode(viewData);
            if (viewDataNode != null && viewDataNode.Attributes != null)
            {
                System.Xml.XmlAttribute version = viewDataNode.Attributes.GetNamedItem("version") as System.Xml.XmlAttribute;
                if (version != null)
                {
                    canDeserialize = (version.Value == "3.0");
                }
            }

            return canDeserialize;
        }

        /// <summary>
        /// This clears the canvas and the model-view association before any drawing, so a load
        /// always replaces what was on screen. If a strategy fails partway, the earlier objects are
        /// already gone.
        /// </summary>
        public void Deserialize(System.Xml.XmlDocument viewData, DataflowController controller)
        {
            //Get rid of old objects from canvas
            controller.Canvas.Clear();

            //Get rid of old user model objects
            controller.ModelViewAssociation.Clear();

            //Find root node where all the deserialization is done
            System.Xml.XmlElement viewDataNode = this.FindViewDataNode(viewData);

            //Draw objects
            foreach (IVersion30ViewObjectStrategy strategy in this.ViewObjectStrategies)
            {
                //Handles legacy deserialization only:
                if (strategy.CanDeserialize(viewData))
                {
                    // This whole-document pass is not inside the try block. An exception here
                    // stops the load, while errors in single elements below are only logged.
                    strategy.Deserialize(viewData, controller);
                }

                //Handles normal deserialization:
                if (viewDataNode != null)
                {
                    // The outer loop is over strategies, so every child element is offered to each
                    // strategy in turn. Objects are therefore drawn grouped by strategy order, not
                    // document order. An element accepted by two strategies is deserialized twice.
                    foreach (System.Xml.XmlNode node in viewDataNode.ChildNodes)
                    {
                        // Text, comment and whitespace nodes under the root are skipped.
                        if (node is System.Xml.XmlElement)
                        {
                            System.Xml.XmlElement xe = node as System.Xml.XmlElement;
                            try
                            {
                                if (strategy.CanDeserialize(xe))
                                {
                                    strategy.Deserialize(xe, controller);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error is logged and the element is dropped, so one bad
                                // element does not abort the rest of the load.
                                Log.Error(String.Format("Error during view object deserialization: {0}", ex));
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Serialization
        /// <summary>
        /// Serializes the context
        /// </summary>
        /// <returns></returns>
        public System.Xml.XmlDocument Serialize(DataflowController controller)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();

            System.Xml.XmlElement viewData = CreateBasicViewDataNode(xmlDocument);
            if (this.ViewObjectStrategies != null)
            {
                //Serialize each flow object
                foreach (IVersion30ViewObjectStrategy strategy in this.ViewObjectStrategies)
                {
                    // Like the load, this output is grouped by strategy first and then by canvas
                    // order. An object matched by several strategies gets one element from each,
                    // and an object matched by none is left out without any notice.
                    foreach (ICanvasObject flowObject in controller.Canvas.CanvasObjects)
                    {
                        try
                        {
                            if (strategy.CanSerialize(flowObject))
                            {
                                System.Xml.XmlElement flowObjectElement = strategy.Serialize(xmlDocument, flowObject, controller);
                                viewData.AppendChild(flowObjectElement);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing object is left out of the saved XML and only logged, so
                            // the save still succeeds with that object missing.
                            Log.Error(String.Format("Error during view object serialization: {0}", ex));
                        }
                    }
                }
            }
            return xmlDocument;
        }

        private static System.Xml.XmlElement CreateBasicViewDataNode(System.Xml.XmlDocument xmlDoc)
        {
            //Create the XML declaration and append it to XML document:
            System.Xml.XmlNode declaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The declaration must be appended before the root element, because XmlDocument
            // rejects a declaration that is not the first node.
            xmlDoc.AppendChild(declaration);

            System.Xml.XmlElement viewData = xmlDoc.CreateElement("viewData");

            //Set attribute for what version we have
            System.Xml.XmlAttribute version = xmlDoc.CreateAttribute("version");
            version.Value = "3.0";

            viewData.Attributes.Append(version);
            xmlDoc.AppendChild(viewData);

            return viewData;
        }

        /// <summary>
        /// This gives just the declaration and an empty viewData root with version "3.0", so
        /// CanDeserialize accepts it and loading it simply clears the canvas.
        /// </summary>
        public System.Xml.XmlDocument SerializeEmpty()
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            CreateBasicViewDataNode(xmlDocument);
            return xmlDocument;
        }
        #endregion

        #region Logging
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(ViewDataVersion30));
        #endregion
    }
}
