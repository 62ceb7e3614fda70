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
        /// Makes the object of the named definition, keeps it and returns its ID.
        /// </summary>
        string Add(string definitionName);

        /// <summary>
        /// Keeps a ready-made object and returns its ID; a null object is ignored and gives null.
        /// </summary>
        string Add(T managedObject);

        /// <summary>
        /// The object kept under the ID, or null.
        /// </summary>
        T Get(string id);

        /// <summary>
        /// Stops keeping the object (the one kept under its ID).
        /// </summary>
        void Remove(T managedObject);
    }
}
