// Stand-in for Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea: the strip along a side of a form that holds docked toolbars.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// A panel docked on one side of its parent that shows the manager's toolbars docked there, one ToolStrip each.
    /// </summary>
    public class UltraToolbarsDockArea : Panel
    {
        private UltraToolbarsManager toolbarsManager;
        private DockedPosition dockedPosition;

        public UltraToolbarsDockArea()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Dock = DockStyle.Top;
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return toolbarsManager; }
            set
            {
                if (toolbarsManager != null)
                {
                    toolbarsManager.RemoveDockArea(this);
                }
                toolbarsManager = value;
                if (value != null)
                {
                    value.AddDockArea(this);
                }
            }
        }

        /// <summary>
        /// The side the area docks to.
        /// </summary>
        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set
            {
                dockedPosition = value;
                Dock = value == DockedPosition.Bottom ? DockStyle.Bottom
                    : value == DockedPosition.Left ? DockStyle.Left
                    : value == DockedPosition.Right ? DockStyle.Right
                    : DockStyle.Top;
                if (toolbarsManager != null)
                {
                    toolbarsManager.InvalidateToolbars();
                }
            }
        }
    }
}
