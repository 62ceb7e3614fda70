/*
 * Defines a dock pane docked at the bottom, titled "Validation Errors", with an empty panel as
 * content and a minimum size of 200 by 150; it starts hidden and marked as a tab group, and its
 * Initialize does nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.Utilities;

namespace Elvizo.ESD.Common.Applications.Dataflows.DockPanes
{
    public class ValidationPane : DockPane
    {
        public const string ValidationPaneKey = "ValidationDockPane";
        private const string ValidationPaneCaption = "Validation Errors";
        private const string ValidationPaneIcon = "check.png";

        public ValidationPane()
            : base(ValidationPaneKey, ValidationPaneCaption, DockStyle.Bottom)
        {
            control = new Panel();
            image = ImageManager.GetImage(ValidationPaneIcon);
            MinimumSize = new Size(200, 150);

            Visible = false;
            IsTabGroup = true;
        }

        public override void Initialize()
        {

        }
    }
}
