// Stand-in for Spring.NET's Spring.Objects.Factory.Config.IObjectDefinition: how the container makes one named object.
using System;

namespace Spring.Objects.Factory.Config
{
    /// <summary>
    /// How the container makes and configures the object of one name.
    /// </summary>
    public interface IObjectDefinition
    {
        /// <summary>
        /// The type made with the constructor arguments when no factory is given.
        /// </summary>
        Type ObjectType { get; }

        /// <summary>
        /// The arguments given to the constructor of <see cref="ObjectType"/>, by position.
        /// </summary>
        ConstructorArgumentValues ConstructorArgumentValues { get; }

        /// <summary>
        /// True when one shared instance is made; false when each request makes a new one.
        /// </summary>
        bool IsSingleton { get; set; }

        /// <summary>
        /// Makes the object instead of the constructor of <see cref="ObjectType"/>, or null.
        /// </summary>
        Func<object> Factory { get; }

        /// <summary>
        /// Sets up a made object (its properties and collaborators), or null.
        /// </summary>
        Action<object> Configurer { get; }
    }
}
