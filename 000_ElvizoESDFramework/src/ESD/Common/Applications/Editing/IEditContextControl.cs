using System;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas;

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// The control that holds a flow's canvas under a navigation bar (the breadcrumb) through the
    /// flow's embedded flows.
    /// </summary>
    public interface IEditContextControl
    {
        /// <summary>
        /// The name of the top-level flow, shown as the breadcrumb's root.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// True when the flow has embedded flows, so the navigation bar is shown.
        /// </summary>
        bool HasEmbeddedFlow { get; set; }

        /// <summary>
        /// The name of the flow chosen in the navigation bar.
        /// </summary>
        string SelectedFlow { get; set; }

        /// <summary>
        /// The top-level nodes the navigation bar is built from.
        /// </summary>
        IDataflowNode[] DataflowNodes { get; set; }

        CanvasControl CanvasControl { get; set; }

        /// <summary>
        /// The chosen location and the levels above it, or null when none is chosen.
        /// </summary>
        BreadCrumbNode SelectedBreadCrumbNode { get; set; }

        /// <summary>
        /// Raised after the user chose another location in the navigation bar.
        /// </summary>
        event EventHandler NavigationBarSelectedLocationChanged;

        void SetNavigationBarSelection(string name);

        /// <summary>
        /// Forgets the children of the chosen location, so they are built again.
        /// </summary>
        void ResetLocations();
    }
}
