/*
 * Builds three fixed lists of toolbox filter names once, in the constructor, and hands out one
 * list per dataflow type: Subflow, Job, or any other type.
 */
using Elvizo.ESD.Dataflows;
using System.Collections.Specialized;

namespace Elvizo.ESD.Common.Applications.Dataflows.Toolbox
{
	/// <summary>
	/// Provides the toolbox filters for each kind of dataflow.
	/// </summary>
	public class ToolboxFilterProvider
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ToolboxFilterProvider));
		
		private StringCollection jobFilters;
		private StringCollection subflowFilters;
		private StringCollection otherFilters;
		
		public ToolboxFilterProvider()
		{
			jobFilters = new StringCollection();
			jobFilters.Add("InputsOutputs");
			jobFilters.Add("input");
			jobFilters.Add("output");
			
			// "terminator" appears in both the subflow list and the fallback list.
			subflowFilters = new StringCollection();
			subflowFilters.Add("terminator");
			
			otherFilters = new StringCollection();
			otherFilters.Add("Sources");
			otherFilters.Add("DBsource");
			otherFilters.Add("XMLsource");
			otherFilters.Add("fileSource");
			otherFilters.Add("fileSink");
			otherFilters.Add("terminator");
		}
		public StringCollection GetFilter(DataflowType dataflowType)
		{
			// Any type other than Subflow or Job gets the fallback list. The shared instance is
			// returned, so a caller that edits it changes what later calls on this provider
			// return.
			switch (dataflowType)
			{
				case DataflowType.Subflow : return subflowFilters;
				case DataflowType.Job : return jobFilters;
				default : return otherFilters;
			}
		}
	}
}
