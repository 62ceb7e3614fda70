using System.Windows.Forms;

using log4net;

using Elvizo.ESD.Controls;
using Elvizo.ESD.Utilities;

using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Common.Applications.Dataflows.Toolbox;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

namespace Elvizo.ESD.Common.Applications.Dataflows.DockPanes {
	/// <summary>
	/// This is the dock pane which exposes the ToolboxControlHost for use by
	/// the plugin's dock pane view.
	/// </summary>
	public class ToolboxDockPane : DockPane {
		public const string TOOLBOX_KEY = "toolboxDockPane";
		private static readonly ILog log = LogManager.GetLogger(typeof(ToolboxDockPane));

		private const string TOOLBOX_ICON = "wrench.png";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ToolboxDockPane() : base(TOOLBOX_KEY, Resources.ToolboxCaption, DockStyle.Left) {
			// The toolbox content is supplied from outside this class; this pane only sets the
			// caption, icon and minimum size.
			control = new ESD.Controls.Panel();
			image = ImageManager.GetImage(TOOLBOX_ICON);

			MinimumSize = new System.Drawing.Size(200, 100);
			log.Debug("Constructed");
		}

		/// <summary>
		/// Nothing needs setting up here, and unlike VersionsPane no initialized event fires.
		/// </summary>
		public override void Initialize() {
		}
	}
}
