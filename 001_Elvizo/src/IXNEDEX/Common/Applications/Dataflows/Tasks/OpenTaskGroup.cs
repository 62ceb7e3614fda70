/*
 * Keeps an "open" task group listing recently used dataflow IDs from the MRU file manager,
 * followed by a fixed "more" item. The constructor subscribes to dataflow-saved and
 * dataflow-deleted events and then builds the group. A save adds the ID to the MRU list and a
 * delete removes it; either way the group is rebuilt by clearing it, reloading the MRU entries and
 * re-appending the same "more" item so it stays last. Clicking an MRU entry first checks with the
 * dataflow service that the flow still exists, then fires OpenDataflowEvent, while "more" fires
 * OpenEvent.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Managers.MRU;
using Elvizo.ESD.SAL;
using System;

namespace Elvizo.ESD.Common.Applications.Dataflows.Tasks
{
	/// <summary>Task group listing the recently used dataflows.</summary>
	public class OpenTaskGroup : ITaskGroupProvider
	{
		/// <summary>
		/// Holds the event subscriptions; its mediator is exposed through EventMediator, and both
		/// fire methods do nothing when this is null.
		/// </summary>
		protected EventHelper eventHelper;
		protected TaskGroup taskGroup;
		protected MRUFileManager mruFileManager;
		/// <summary>
		/// Created once in LoadTasks and re-added after every rebuild, so the same item object is
		/// reused.
		/// </summary>
		private TaskItem moreTaskItem;
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(OpenTaskGroup));
		
		public OpenTaskGroup(MRUFileManager mruFileManager)
		{
			if (mruFileManager == null)
			{
				throw new ArgumentException("MRUFileManager");
			}
			
			this.mruFileManager = mruFileManager;
			
			// InitializeEvents is virtual and runs here, so a subclass override executes before
			// the subclass constructor body has run.
			eventHelper = new EventHelper(InitializeEvents());
			
			LoadTasks();
		}
		
		protected virtual IEventSubscription[] InitializeEvents()
		{
			return new IEventSubscription[]{
				new EventSubscription(typeof(DataflowSavedEvent), new EventFiredHandler (OnDataflowSavedEvent)),
				new EventSubscription(typeof(DeleteDataflowEvent), new EventFiredHandler (OnDeleteDataflowEvent))
			};
		}
		
		protected virtual void LoadMRUFiles()
		{			
			if (mruFileManager != null)
			{
				foreach (string file in mruFileManager.FileList.List)
				{
					// Key, label and tag are all the file string; FireOpenDataflowEvent reads the
					// tag back as the dataflow ID.
					taskGroup.AddItem(file, file, new ActionHandler(FireOpenDataflowEvent), Resources.Open + " " + file, file);
				}
			}				
		}
		
		protected void DeleteMRUItem(string ID)
		{
			mruFileManager.FileList.Remove(ID);
			// Clearing leaves only the separator, so MRU entries and then the "more" item must be
			// appended in this order.
			taskGroup.ClearItems();
			LoadMRUFiles();
			AddMoreTaskItem();
		}
		
		protected void AddMoreTaskItem()
		{
			taskGroup.AddItem(moreTaskItem);
		}
		
		private void LoadTasks()
		{
			taskGroup = new TaskGroup("open", Resources.Open);
			LoadMRUFiles();
			
			// Added after the MRU entries with a null tag, which FireOpenEvent ignores.
			moreTaskItem = taskGroup.AddItem("more", Resources.More, new ActionHandler(FireOpenEvent), Resources.MoreTooltip, null);
		}
		
		private void FireOpenEvent(object tag)
		{
			log.Debug("Firing OpenEvent");
			if (eventHelper != null)
			{
				OpenEvent eventObj = new OpenEvent();
				eventHelper.EventMediator.FireEvent(eventObj);
				log.Debug("Open Event Fired");
			}
		}
		protected void FireOpenDataflowEvent(object tag)
		{
			log.Debug(("Firing OpenDataflowEvent for " + tag.ToString()));
			// The tag must be non-null here, because ToString is called on it to get the ID.
			if (!ServiceFacade.Instance.DataFlowService.DataflowExists(tag.ToString()))
			{
				MessageBox.Show(Resources.DataflowDoesnotExists, "Open");
				// The stale entry is dropped and the group rebuilt, so the missing flow disappears
				// from the list.
				DeleteMRUItem(tag.ToString());
				return;
			}
			if (eventHelper != null)
			{
				OpenDataflowEvent eventObj = new OpenDataflowEvent(tag.ToString());
				eventHelper.EventMediator.FireEvent(eventObj);
				log.Debug("Open Dataflow Event Fired");
			}
		}
		protected void OnDataflowSavedEvent(IApplicationEvent applicationEvent)
		{
			DataflowSavedEvent dSavedEvent = (DataflowSavedEvent) applicationEvent;				
			mruFileManager.FileList.Add(dSavedEvent.FlowID);
			
			taskGroup.ClearItems();
			LoadMRUFiles();
			AddMoreTaskItem();
		}
		
		protected void OnDeleteDataflowEvent(IApplicationEvent applicationEvent)
		{
			DeleteDataflowEvent deleteEvent = (DeleteDataflowEvent) applicationEvent;
			DeleteMRUItem(deleteEvent.DataflowID);
		}

		public IEventMediator EventMediator
		{
			get
			{
				return eventHelper.EventMediator;
			}
			set
			{
				eventHelper.EventMediator = value;
			}
		}
		
		public virtual void Initialize()
		{
		}
		
		public TaskGroup TaskGroup
		{
			get
			{
				return taskGroup;
			}
		}
	}
}
