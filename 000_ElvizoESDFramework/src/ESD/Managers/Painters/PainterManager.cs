using Elvizo.ESD.Managers.DynamicObjects.Managers;

namespace Elvizo.ESD.Managers.Painters
{
    /// <summary>
    /// Keeps the nodes' painters by ID and makes them from named object definitions.
    /// </summary>
    public class PainterManager : DynamicObjectManager<IPainter>
    {
        protected override string GetID(IPainter managedObject)
        {
            return managedObject.ID;
        }
    }
}
