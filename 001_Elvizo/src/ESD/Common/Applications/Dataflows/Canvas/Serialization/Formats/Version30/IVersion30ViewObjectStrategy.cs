/*
 * Per-object plug-in for the 3.0 dataflow view-data format: ViewDataVersion30 asks each strategy
 * about every canvas object when saving, and about the whole document and each viewData child
 * element when loading.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.Version30
{
    /// <summary>
    /// Handles view object serialization for data in the version 3.0 markup.
    /// </summary>
    public interface IVersion30ViewObjectStrategy
    {
        bool CanSerialize(ICanvasObject canvasObject);
        /// <summary>
        /// The element must be created from xmlDocument, since ViewDataVersion30 appends it to that
        /// document's viewData root.
        /// </summary>
        System.Xml.XmlElement Serialize(System.Xml.XmlDocument xmlDocument, ICanvasObject canvasObject, DataflowController controller);
        bool CanDeserialize(System.Xml.XmlDocument doc);
        bool CanDeserialize(System.Xml.XmlElement xmlElement);
        void Deserialize(System.Xml.XmlDocument doc, DataflowController controller);
        void Deserialize(System.Xml.XmlElement xmlElement, DataflowController controller);
    }
}
