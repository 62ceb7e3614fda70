using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Flows.FlowAccess;

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// Binds one flow to one canvas: the dataflow and process-flow controllers both answer this, so
    /// that saving, serializing and checking out can work on either.
    /// </summary>
    public interface IFlowController
    {
        /// <summary>
        /// The ID of the flow on the server.
        /// </summary>
        string FlowID { get; }

        /// <summary>
        /// True when this client holds the server's checkout of the flow.
        /// </summary>
        bool IsCheckOut { get; set; }

        CanvasControl Canvas { get; }

        IModelViewAssociation ModelViewAssociation { get; }

        /// <summary>
        /// What the user may do with the flow; assigning it also makes the canvas read-only or not.
        /// </summary>
        IFlowAccessMode AccessMode { get; set; }

        /// <summary>
        /// True when the server lets the user change the stored flow.
        /// </summary>
        bool HasWritePermission();
    }
}
