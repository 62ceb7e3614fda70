// Stand-in for Spring.NET's Spring.Context.IApplicationContext: a container of named objects.
namespace Spring.Context
{
    /// <summary>
    /// A container of named objects: singletons shared by every caller and per-request objects made anew
    /// for each request.
    /// </summary>
    public interface IApplicationContext
    {
        /// <summary>
        /// Returns the object registered under the name: the shared instance of a singleton, or a new,
        /// configured instance of a per-request object.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Nothing is registered under the name.</exception>
        object GetObject(string name);

        /// <summary>
        /// Applies the configuration registered under the name to an object made elsewhere, as if the
        /// container had made it, and returns it.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">No object definition is registered under the name.</exception>
        object ConfigureObject(object target, string name);

        /// <summary>
        /// True when an object (definition or ready instance) is registered under the name.
        /// </summary>
        bool ContainsObject(string name);

        /// <summary>
        /// True when an object definition is registered under the name.
        /// </summary>
        bool ContainsObjectDefinition(string name);
    }
}
