using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Editing.Events
{
	/// <summary>
	/// Raised when stages were copied to the clipboard. Has no payload; only the event type
	/// matters (paste commands can be enabled from it).
	/// </summary>
	public class StageCopiedEvent : AbstractEvent
	{
	}
}
