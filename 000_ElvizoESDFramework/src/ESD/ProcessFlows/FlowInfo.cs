using Elvizo.ESD.Common.Applications.Editing;

namespace Elvizo.ESD.ProcessFlows
{
    /// <summary>
    /// Names one stored flow and its kind, e.g. for exporting several chosen flows at once.
    /// </summary>
    public class FlowInfo
    {
        public string FlowId { get; set; }

        public FlowTypes.Flow FlowType { get; set; }
    }
}
