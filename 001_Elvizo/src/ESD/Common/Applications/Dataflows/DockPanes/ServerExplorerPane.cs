/*
 * A dock pane that docks on the left, with a minimum size of 200 by 100. On Initialize, it passes
 * that minimum size to its control and loads the tree, but only when the control is a
 * ServerExplorerTreeControl.
 */
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.Controls;
using Elvizo.ESD.Utilities;

using Elvizo.ESD.ApplicationShell.Docking;

using Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

namespace Elvizo.ESD.Common.Applications.Dataflows.DockPanes {
	/// <summary>
	/// This is the dock pane which exposes the ServerExplorerTreeControl for use by
	/// the plugin's dock pane view.
	/// </summary>
	public class ServerExplorerPane : DockPane {
		public const string SERVEREXPLORER_KEY = "ServerExplorerPane";
		private static readonly ILog log = LogManager.GetLogger(typeof(ServerExplorerPane));

		private const string SERVEREXPLORER_ICON = "server.png";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ServerExplorerPane() : base(SERVEREXPLORER_KEY, Resources.ServerExplorerCaption, DockStyle.Left) {
			this.control = new ESD.Controls.Panel();
			
			this.image = ImageManager.GetImage(SERVEREXPLORER_ICON);

			MinimumSize = new System.Drawing.Size(200, 100);
			log.Debug("Constructed");
		}
		
		public override void Initialize() {
			// When Control is not a ServerExplorerTreeControl, the cast gives null and Initialize
			// does nothing.
			ServerExplorerTreeControl task = Control as ServerExplorerTreeControl;
			if(task != null) {
				
				task.MinimumSize = MinimumSize;
				task.LoadTree();
			}
		}
	}
}
