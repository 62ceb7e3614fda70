/*
 * Keeps an ordered list of Report objects and announces each Add and Remove as an application
 * event through an optional mediator. Lookups scan the list linearly, and Nodes hands out a new
 * array snapshot on every read.
 */
using System;
using System.Collections;

using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Events;

namespace Elvizo.ESD.Dataflows
{
	/// <summary>
	/// Class responsible for managing messages in a Dataflow.
	/// </summary>
	public class DataflowReport
	{
		public DataflowReport()
		{
			log.Debug("Constructed");

			reportNodes = new ArrayList();
		}

		public Report[] Nodes
		{
			get
			{
				return GetReportNodes();
			}
		}

		public IEventMediator EventMediator
		{
			get
			{
				return eventMediator;
			}
			set
			{
				eventMediator = value;
			}
		}

		public bool Contains(Report report)
		{
			if (report==null)
			{
				throw new ArgumentNullException("report");
			}

			return reportNodes.Contains(report);
		}

		public void Add(Report report)
		{
			if (report==null)
			{
				throw new ArgumentNullException("report");
			}

			// Duplicates are not rejected. The added event fires only after the list has been
			// updated.
			reportNodes.Add(report);

			FireEvent(new ReportNodeAddedEvent(report));
		}

		public void Remove(Report report)
		{
			if (report==null)
			{
				throw new ArgumentNullException("report");
			}

			// Only the first equal entry is removed. The removed event fires even when the report
			// was not in the list.
			reportNodes.Remove(report);

			FireEvent(new ReportNodeRemovedEvent(report));
		}

		public Report FindNodeByID(string id)
		{
			// An empty id is rejected with the same exception as null. The first report whose ID
			// matches wins, and no match returns null.
			if(id==null || id==string.Empty)
			{
				throw new ArgumentNullException("id");
			}
			Report report = null;

			foreach(Report n in reportNodes)
			{
				if(n.ID == id)
				{
					report = n;
					break;
				}
			}

			return report;
		}

		private Report[] GetReportNodes()
		{
			Report[] reports = new Report[reportNodes.Count];

			for(int i=0; i<reports.Length; i++)
			{
				reports[i] = reportNodes[i] as Report;
			}

			return reports;
		}

		public void RegenerateAllIDs()
		{
			foreach(Report report in this.Nodes)
			{
				if(report != null)
				{
					report.RegenerateID();
				}
			}
		}

		private void FireEvent(IApplicationEvent applicationEvent)
		{
			// Without a mediator the event is dropped silently.
			if(eventMediator != null)
			{
				eventMediator.FireEvent(applicationEvent);
			}
		}


		private static readonly ILog log = LogManager.GetLogger(typeof(DataflowReport));
		private ArrayList reportNodes;
		private IEventMediator eventMediator = null;
	}
}
