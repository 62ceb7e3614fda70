/*
 * Defines a dock pane docked at the bottom, titled "Inspection Results", with an empty panel as
 * content and a minimum size of 200 by 100; it starts hidden and marked as a tab group, and its
 * Initialize does nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.Utilities;

namespace Elvizo.ESD.Common.Applications.Dataflows.DockPanes
{
    public class InspectionPane : DockPane
    {
        public const string InspectionPaneKey = "InspectionDockPane";
        private const string InspectionPaneCaption = "Inspection Results";
        private const string InspectionPaneIcon = "table_view.png";

        public InspectionPane()
            : base(InspectionPaneKey, InspectionPaneCaption, DockStyle.Bottom)
        {
            control = new Panel();
            image = ImageManager.GetImage(InspectionPaneIcon);
            MinimumSize = new Size(200, 100);

            Visible = false;
            IsTabGroup = true;
        }

        public override void Initialize()
        {

        }
    }
}
