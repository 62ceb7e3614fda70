namespace Elvizo.ESD.Managers.DynamicObjects.Managers
{
    /// <summary>
    /// Keeps the editor objects of one kind (models, views, painters) by their IDs. Objects come either
    /// ready-made or from a named object definition of the application context.
    /// </summary>
    /// <typeparam name="T">The kind of object kept.</typeparam>
    public interface IDynamicObjectManager<T> where T : class
    {
        /// <summary>
        /// Keeps a ready-made object and returns its ID; a null object is ignored and gives null.
        /// </summary>
        string Add(T managedObject);
    }
}
