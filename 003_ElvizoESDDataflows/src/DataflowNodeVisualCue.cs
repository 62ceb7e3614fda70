/*
 * Carries two independent flags marking a node as unconfigured or errored.
 */
namespace Elvizo.ESD.Dataflows
{
	public class DataflowNodeVisualCue
	{
		public DataflowNodeVisualCue()
		{
		}

		public bool StageUnConfig
		{
			get;
			set;
		}
		public bool StageError
		{
			get;
			set;
		}
	}
}
