/*
 * Explorer bar group whose item list starts with a separator item, with task items appended or
 * inserted after it. ClearItems empties the list and re-creates a separator, so callers such as
 * OpenTaskGroup can rebuild the contents from scratch.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Infragistics.Win.UltraWinExplorerBar;

namespace Elvizo.ESD.Common.Applications.Dataflows.Tasks
{
	/// <summary>Explorer bar group holding task items.</summary>
	public class TaskGroup : UltraExplorerBarGroup
	{

		public TaskGroup(string key, string label)
		{
			Key = key;
			Text = label;
			// The separator key is the group key followed by a resource string, so each group gets
			// a distinct key, e.g. "open" plus that text.
			UltraExplorerBarItem sepItem = Items.Add(key + Resources.SeparatorText);
			
			if (sepItem != null)
			{
				sepItem.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Separator;
			}
		}
		
		#region Method TaskGroup.AddItem
		/// <summary>
		/// Returns the new item so the caller can keep a reference and add the same object again
		/// after a clear.
		/// </summary>
		public TaskItem AddItem(string key, string label, ActionHandler actionHandler, string toolTip, object tag)
		{
			TaskItem task = new TaskItem( key, label, actionHandler, toolTip, tag);
			this.Items.Add(task as UltraExplorerBarItem);
			return task;
		}
		#endregion // TaskGroup.AddItem
		
		#region Method TaskGroup.AddItem
		public void AddItem(TaskItem taskItem)
		{
			this.Items.Add(taskItem as UltraExplorerBarItem);
		}
		#endregion // TaskGroup.AddItem
		
		#region Method TaskGroup.InsertItem
		/// <summary>
		/// The index counts the separator, e.g. index 1 puts the item directly after it and index 0
		/// puts it before it.
		/// </summary>
		public void InsertItem(TaskItem taskItem, int index)
		{
			this.Items.Insert(index, taskItem as UltraExplorerBarItem);
		}
		#endregion // TaskGroup.InsertItem
		
		#region Method TaskGroup.InsertItem
		public TaskItem InsertItem(string key, string label, ActionHandler actionHandler, string toolTip, object tag, int index)
		{
			TaskItem task = new TaskItem(key, label, actionHandler, toolTip, tag);
			this.Items.Insert( index, task as UltraExplorerBarItem);
			return task;
		}
		#endregion // TaskGroup.InsertItem		
		#region Method TaskGroup.RemoveItem
		/// <summary>
		/// An unknown key is ignored, not treated as an error.
		/// </summary>
		public void RemoveItem(string key)
		{
			if (this.Items[key] != null)
			{
				this.Items.Remove(this.Items[key]);
			}
		}
		#endregion // TaskGroup.RemoveItem
		
		#region Method TaskGroup.ClearItems
		/// <summary>
		/// After this call the group holds exactly one item, a separator keyed by the group key
		/// plus "Separator".
		/// </summary>
		public void ClearItems()
		{
			this.Items.Clear();
			UltraExplorerBarItem newSep = this.Items.Add(this.Key + "Separator");
			if (newSep != null)
			{
				newSep.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Separator;
			}
		}
		#endregion // TaskGroup.ClearItems
	}
}
