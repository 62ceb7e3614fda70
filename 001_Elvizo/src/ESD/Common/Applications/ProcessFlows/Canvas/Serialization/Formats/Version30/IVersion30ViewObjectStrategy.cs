/*
 * Per-object plug-in for 3.0 process flow view data, taking a ProcessFlowController: CanSerialize
 * and Serialize handle one canvas object, while the CanDeserialize and Deserialize pairs accept
 * either a whole document or a single element.
 */
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats.Version30
{
    /// <summary>
    /// Handles view object serialization for data in the version 3.0 markup.
    /// </summary>
    public interface IVersion30ViewObjectStrategy
    {
        bool CanSerialize(ICanvasObject canvasObject);
        /// <summary>
        /// Creating the element from xmlDocument keeps it appendable to that document.
        /// </summary>
        System.Xml.XmlElement Serialize(System.Xml.XmlDocument xmlDocument, ICanvasObject canvasObject, ProcessFlowController controller);
        bool CanDeserialize(System.Xml.XmlDocument doc);
        bool CanDeserialize(System.Xml.XmlElement xmlElement);
        void Deserialize(System.Xml.XmlDocument doc, ProcessFlowController controller);
        void Deserialize(System.Xml.XmlElement xmlElement, ProcessFlowController controller);
    }
}
