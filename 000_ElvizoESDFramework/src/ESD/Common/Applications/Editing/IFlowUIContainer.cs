using Elvizo.ESD.Controls.Canvas;

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// The control an editing context shows its flow in: the canvas inside an edit context control,
    /// with the flow's name, type and new/unsaved marks for the editor's tab.
    /// </summary>
    public interface IFlowUIContainer
    {
        /// <summary>
        /// The control around the canvas (breadcrumb of embedded flows and the canvas).
        /// </summary>
        IEditContextControl EditContextControl { get; }

        /// <summary>
        /// The canvas that shows the flow.
        /// </summary>
        CanvasControl CanvasControl { get; set; }

        string FlowID { get; set; }

        /// <summary>
        /// The flow's kind as shown to the user, e.g. "Job" or "ProcessFlowType".
        /// </summary>
        string FlowType { get; set; }

        /// <summary>
        /// True while the flow has changes that are not saved.
        /// </summary>
        bool Dirty { get; set; }

        /// <summary>
        /// True for a flow that has never been saved.
        /// </summary>
        bool New { get; set; }

        /// <summary>
        /// Shows the flow's name as the title of the container's parent.
        /// </summary>
        void SetTitle();
    }
}
