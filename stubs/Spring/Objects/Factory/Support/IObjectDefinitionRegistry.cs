// Stand-in for Spring.NET's Spring.Objects.Factory.Support.IObjectDefinitionRegistry: where object definitions are registered by name.
using Spring.Objects.Factory.Config;

namespace Spring.Objects.Factory.Support
{
    /// <summary>
    /// Holds object definitions by name.
    /// </summary>
    public interface IObjectDefinitionRegistry
    {
        /// <summary>
        /// Registers the definition under the name, replacing any registered before.
        /// </summary>
        void RegisterObjectDefinition(string name, IObjectDefinition definition);
    }
}
