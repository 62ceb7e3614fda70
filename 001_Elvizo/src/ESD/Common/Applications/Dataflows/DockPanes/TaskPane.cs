using System.Windows.Forms;

using log4net;

using Elvizo.ESD.Controls;
using Elvizo.ESD.Utilities;

using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Common.Applications.Dataflows.Tasks;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

namespace Elvizo.ESD.Common.Applications.Dataflows.DockPanes {
	/// <summary>
	/// This is the dock pane which exposes the TaskPane object for use by
	/// the plugin's dock pane view.
	/// </summary>
	public class TaskPane : DockPane {
		public const string TASK_KEY = "taskPane";
		private static readonly ILog log = LogManager.GetLogger(typeof(TaskPane));

		private const string TASK_ICON = "flash.png";

		/// <summary>
		/// Constructor.
		/// </summary>
		public TaskPane() : base(TASK_KEY, Resources.TasksCaption, DockStyle.Left) {
			// The placeholder panel stands until a TaskListControl replaces it; only then does
			// Initialize reach the list.
			control = new ESD.Controls.Panel();
			
			image = ImageManager.GetImage(TASK_ICON);

			MinimumSize = new System.Drawing.Size(200, 100);
			log.Debug("Constructed");
		}
		
		public override void Initialize() {
			// This reads the control field, where the other panes read the Control property.
			TaskListControl task = control as TaskListControl;
			if(task != null) {
				task.Initialize();
			}
		}
	}
}
