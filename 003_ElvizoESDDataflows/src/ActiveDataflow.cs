/*
 * Holds one process-wide current Dataflow in a settable static property.
 */
namespace Elvizo.ESD.Dataflows
{
	public static class ActiveDataflow
	{
		public static Dataflow Instance { get; set; }
	}
}
