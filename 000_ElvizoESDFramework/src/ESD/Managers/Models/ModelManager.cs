using Elvizo.ESD.Managers.DynamicObjects.Managers;

namespace Elvizo.ESD.Managers.Models
{
    /// <summary>
    /// Keeps the nodes' models by ID and makes them from named object definitions.
    /// </summary>
    public class ModelManager : DynamicObjectManager<IModel>
    {
        protected override string GetID(IModel managedObject)
        {
            return managedObject.ID;
        }
    }
}
