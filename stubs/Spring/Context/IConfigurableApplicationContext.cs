// Stand-in for Spring.NET's Spring.Context.IConfigurableApplicationContext: a container that takes new definitions at run time.
using Spring.Objects.Factory.Support;

namespace Spring.Context
{
    /// <summary>
    /// A container whose object definitions can be added to while it runs.
    /// </summary>
    public interface IConfigurableApplicationContext : IApplicationContext
    {
        /// <summary>
        /// The registry that holds this container's object definitions.
        /// </summary>
        IObjectDefinitionRegistry ObjectFactory { get; }
    }
}
