/*
 * A dock pane that docks on the right, with a minimum size of 175 by 100. On Initialize, it passes
 * that size to a VersionsControlHost control if one is present, then announces itself through its
 * EventMediator with a DockPaneInitializedEvent.
 */
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.Controls;
using Elvizo.ESD.Utilities;

using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Common.Applications.Dataflows.Versions;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

namespace Elvizo.ESD.Common.Applications.Dataflows.DockPanes {
	/// <summary>
	/// This is the dock pane which exposes the VersionsControlHost for use by
	/// the plugin's dock pane view.
	/// </summary>
	public class VersionsPane : DockPane, IVersionsPane {

		public const string KEY = "VersionsPane";
		private static readonly ILog log = LogManager.GetLogger(typeof(VersionsPane));
		
		private const string ICON = "version.png";

		/// <summary>
		/// Constructor.
		/// </summary>
		public VersionsPane() : base(KEY, Resources.VersionsPaneCaption, DockStyle.Right) {
			
			control = new ESD.Controls.Panel();
			image = ImageManager.GetImage(ICON);

			MinimumSize = new System.Drawing.Size(175, 100);
			log.Debug("Constructed");
		}

		public EventMediator EventMediator {
			get; set;
		}

		public override void Initialize() {
			VersionsControlHost host = Control as VersionsControlHost;
			if(host != null) {
				host.MinimumSize = MinimumSize;
			}
			// Nothing here checks EventMediator, so it must be set before Initialize runs.
			EventMediator.FireEvent(new DockPaneInitializedEvent(this));
		}
	}
}
