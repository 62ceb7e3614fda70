/*
 * Contract for one view-data XML format of a dataflow canvas; ViewDataVersion30 implements it,
 * recognizing a /viewData root whose version attribute is 3.0.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats
{
    public interface IViewDataFormat
    {
        bool CanDeserialize(System.Xml.XmlDocument viewData);
        /// <summary>
        /// ViewDataVersion30 first clears the canvas and the model-view associations, then lets
        /// each strategy redraw objects.
        /// </summary>
        void Deserialize(System.Xml.XmlDocument viewData, DataflowController controller);
        System.Xml.XmlDocument Serialize(DataflowController controller);
        System.Xml.XmlDocument SerializeEmpty();
    }
}
