/*
 * Process flow view-data format: detect it in XML, load it into a ProcessFlowController, save a
 * controller to XML, or make an empty document.
 */
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats
{
    public interface IViewDataFormat
    {
        bool CanDeserialize(System.Xml.XmlDocument viewData);
        void Deserialize(System.Xml.XmlDocument viewData, ProcessFlowController controller);
        System.Xml.XmlDocument Serialize(ProcessFlowController controller);
        System.Xml.XmlDocument SerializeEmpty();
    }
}
