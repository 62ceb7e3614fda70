/*
 * Application event that carries no data; only its type distinguishes it.
 */
namespace Elvizo.ESD.ApplicationShell.Events
{
	public class ImportDataflowEvent : AbstractEvent
	{
		public ImportDataflowEvent()
			: base()
		{
		}
	}
}
