using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// Pairs each object drawn on a canvas with the model object it shows (a node with a stage or an
    /// activity, a link with a channel or a transition, a port with a data port), so that the editing
    /// operators can go from one to the other.
    /// </summary>
    public interface IModelViewAssociation
    {
        void AddAssociation(ICanvasLink canvasLink, object modelObject);

        void AddAssociation(ICanvasNode canvasNode, object modelObject);

        void AddAssociation(ICanvasPort canvasPort, object modelObject);

        void AddAssociation(ICanvasInspectionPoint canvasInspectionPoint, object modelObject);

        /// <summary>
        /// The canvas object that shows the model object, or null.
        /// </summary>
        ICanvasObject GetAssociatedCanvasObject(object modelObject);

        /// <summary>
        /// The model object the canvas object shows, or null.
        /// </summary>
        object GetAssociatedModelObject(ICanvasObject canvasObject);

        bool IsAssociatedCanvasObject(ICanvasObject canvasObject);

        bool IsAssociatedModelObject(object modelObject);

        void RemoveAssociation(ICanvasLink canvasLink, object modelObject);

        void RemoveAssociation(ICanvasNode canvasNode, object modelObject);

        void RemoveAssociation(ICanvasPort canvasPort, object modelObject);

        void RemoveAssociation(ICanvasInspectionPoint canvasInspectionPoint, object modelObject);

        /// <summary>
        /// Forgets every pair, e.g. before a canvas is rebuilt from its layout.
        /// </summary>
        void Clear();
    }
}
