using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    /// <summary>
    /// Primary use is to have the Dataflow Solution Explorer reload its tree for a given (selected) Subflow
    /// </summary>
    public class RefreshSubflowEvent : AbstractEvent
    {
        /// <summary>
        /// With the parameterless constructor Stage stays null.
        /// </summary>
        public RefreshSubflowEvent() {}
		public RefreshSubflowEvent(Stage stage)
		{
			this.stage = stage;
		}
		private Stage stage;
		
		public Stage Stage 
		{ get { return stage; } }
		
    }


}
