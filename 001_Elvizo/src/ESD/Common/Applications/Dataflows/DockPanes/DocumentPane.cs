/*
 * Defines a dock pane docked on the right under the key "DocumentPane", using the copy icon and an
 * empty panel as its content. Its 100 by 100 minimum size is set in the constructor and copied to
 * the content control later, in Initialize.
 */
using System.Drawing;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Controls;

using Elvizo.ESD.Common.Applications.Dataflows.Properties;


using Elvizo.ESD.Common.Applications.Dataflows.Editing;

using Elvizo.ESD.ClientInterfaces;

using Elvizo.ESD.Utilities;
using Elvizo.ESD.Dataflows;

using Elvizo.ESD.Common.Applications.Editing;
using UserControl = System.Windows.Forms.UserControl;


namespace Elvizo.ESD.Common.Applications.Dataflows.DockPanes
{
	public class DocumentPane : DockPane
	{
		public const string KEY = "DocumentPane";

		static readonly ILog	log = LogManager.GetLogger(typeof(DocumentPane));

		const string ICON = "copy.png";

		public DocumentPane() : base(KEY, Resources.DocumentPaneCaption, DockStyle.Right)
		{
			// This panel is the control that Initialize later checks for being a UserControl.
			control = new Elvizo.ESD.Controls.Panel();
			image = ImageManager.GetImage(ICON);
			MinimumSize = new Size(100, 100);

			log.Debug("Constructed");
		}

		public EventMediator EventMediator { get; set; }

		public override void Initialize()
		{
			// The cast gives null for any other kind of control, and then no minimum size is
			// applied to it.
			UserControl userControl = Control as UserControl;
			if (userControl != null)
				userControl.MinimumSize = MinimumSize;
		}
	}
}
