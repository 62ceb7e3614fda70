/*
 * Carries whatever context a document tree update needs, with one constructor per case: none, an
 * editing context, an old and new stage pair, or a controller.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class UpdateDocumentTreeEvent : AbstractEvent
    {
        /// <summary>
        /// All four properties are publicly settable, and each constructor fills only its own,
        /// leaving the others null.
        /// </summary>
        public Stage OldStage { get; set; }
        public Stage NewStage { get; set; }
        public DataflowEditingContext EditingContext { get; set; }
		public DataflowController Controller { get; set; }
		
        public UpdateDocumentTreeEvent() : base() { }

        public UpdateDocumentTreeEvent(DataflowEditingContext editingContext) : base()
        {
            EditingContext = editingContext;
        }

        public UpdateDocumentTreeEvent(Stage oldStage, Stage newStage)
            : base()
        {
            this.OldStage = oldStage;
            this.NewStage = newStage;
        }
        
        public UpdateDocumentTreeEvent(DataflowController controller) : base()
		{
        	Controller = controller;
		}
        
        
    }
}
