/*
 * Hyperlink-styled explorer bar item carrying a key, label, tooltip, tag and an ActionHandler; the
 * handler is only stored here and exposed through a settable property, never invoked by this
 * class.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Infragistics.Win.UltraWinExplorerBar;

namespace Elvizo.ESD.Common.Applications.Dataflows.Tasks
{
	/// <summary>Hyperlink item of a task group bound to an action.</summary>
	public class TaskItem : UltraExplorerBarItem
	{
		
		private ActionHandler actionHandler;
		
		
		public TaskItem(string key, string label, ActionHandler actionHandler, string toolTip, object tag)
		{
			Key = key;
			Text = label;
			ToolTipText = toolTip;
			Tag = tag;
			this.actionHandler = actionHandler;
			Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Hyperlink;
		}
		
		public ActionHandler ActionHandler
		{
			get
			{
				return actionHandler;
			}
			set
			{
				actionHandler = value;
			}
		}
	}
}
