using Elvizo.ESD.Managers.DynamicObjects.Managers;

namespace Elvizo.ESD.Managers.Views
{
    /// <summary>
    /// Keeps the nodes' views by ID and makes them from named object definitions.
    /// </summary>
    public class ViewManager : DynamicObjectManager<IView>
    {
        protected override string GetID(IView managedObject)
        {
            return managedObject.ID;
        }
    }
}
