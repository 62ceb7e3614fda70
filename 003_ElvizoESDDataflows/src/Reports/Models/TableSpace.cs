/*
 * Groups stage nodes and report models under one identifier, keeping each list free of duplicates
 * as long as entries go through the Add methods.
 */
namespace Elvizo.ESD.Dataflows.Reports.Models
{
	public class TableSpace
	{
		private string tablespaceId;
		public string TablespaceId
		{
			get { return tablespaceId; }
			set { tablespaceId = value; }
		}

		/// <summary>
		/// Returned directly by Stages, so callers adding to it bypass the duplicate check in
		/// AddStage.
		/// </summary>
		private System.Collections.ArrayList stages = new System.Collections.ArrayList();
		public System.Collections.ArrayList Stages
		{
			get { return stages; }
		}

		private System.Collections.ArrayList reports = new System.Collections.ArrayList();
		public System.Collections.ArrayList Reports
		{
			get { return reports; }
		}

		public TableSpace()
		{
			// The field is always null here, so every new instance gets a fresh GUID string, which
			// the setter can replace afterwards.
			if (tablespaceId == null) 
			{
				tablespaceId = System.Guid.NewGuid().ToString();
			}
		}

		public bool ContainStage(Stages.Stage stageNode)
		{
			bool retValue = false;
			
			// ArrayList.Contains compares with Equals, so a distinct object that compares equal
			// counts as present.
			if (stages.Contains(stageNode))
			{
				retValue = true;
			}

			return retValue;
		}

		public void AddStage(Stages.Stage stageNode)
		{
			if (!ContainStage(stageNode))
			{
				stages.Add(stageNode);
			}
		}

		public void RemoveStage(Stages.Stage stageNode)
		{
			if (ContainStage(stageNode))
			{
				// Removing an absent stage does nothing.
				stages.Remove(stageNode);
			}
		}

		public bool HasStage()
		{
			bool retValue = false;
			
			if (stages.Count > 0)
			{
				retValue = true;
			}

			return retValue;
		}

		public bool HasReport()
		{
			bool retValue = false;
			
			if (reports.Count > 0)
			{
				retValue = true;
			}

			return retValue;
		}

		public bool ContainReport(ReportModel report)
		{
			bool retValue = false;
			
			if (reports.Contains(report))
			{
				retValue = true;
			}

			return retValue;
		}

		public void AddReport(ReportModel report)
		{
			if (!ContainReport(report))
			{
				// Adding the same report twice leaves one entry.
				reports.Add(report);
			}
		}

		public void RemoveReport(ReportModel report)
		{
			if (ContainReport(report))
			{
				reports.Remove(report);
			}
		}
	}
}
